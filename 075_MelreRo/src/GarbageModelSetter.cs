/*
 * On Awake, puts a new garbage note into the required sibling model container.
 */
using Tools;
using UnityEngine;

namespace MelreRo
{
    [RequireComponent(typeof(ModelContainer))]
    public class GarbageModelSetter : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<ModelContainer>().SetValue(new Garbage());
        }
    }
}
