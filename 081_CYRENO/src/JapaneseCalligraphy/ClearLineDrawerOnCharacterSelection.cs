/*
 * Clears the sibling UILineDrawer every time the parent JapaneseCharacterDataContainer's property
 * emits, whatever the value. The subscription ends with this game object.
 */
using Japanese;
using UILineDrawing;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy
{
    [RequireComponent(typeof(UILineDrawer))]
    public class ClearLineDrawerOnCharacterSelection : MonoBehaviour
    {
        void Awake()
        {
            var drawer = GetComponent<UILineDrawer>();

            GetComponentInParent<JapaneseCharacterDataContainer>().Property
                .Subscribe(_ => drawer.Clear())
                .AddTo(gameObject);
        }
    }
}
