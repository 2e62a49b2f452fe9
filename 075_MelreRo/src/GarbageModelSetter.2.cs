/*
 * Assigns a new Garbage instance to the ModelContainer on the same object during Awake.
 */
using UnityEngine;
using Tools;

namespace MelreRo
{
    [RequireComponent(typeof(ModelContainer))]
    public class GarbageModelSetter : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<ModelContainer>().SetValue(new Garbage(), false);
        }
    }
}
