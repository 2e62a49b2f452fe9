/*
 * Sets the assigned reactive bool to true each time the shared drawer starts animating from index
 * 0, for example on a replay from the start.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    public class CharacterVisibilitySwitcher : MonoBehaviour
    {
        [SerializeField] private ReactiveBoolDataContainer _data;
        
        private void Start()
        {
            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.AnimateObservable.Where(t => t.index == 0).Subscribe(_ =>
            {
                _data.SetValue(true);
            }).AddTo(gameObject);
        }
    }
}
