/*
 * In Start, follows the closest model exposing a character skin and copies its skin, or null when
 * there is none, into the required container for the object's lifetime.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [RequireComponent(typeof(CharacterSkinDataContainer))]
    public class SkinSetterFromModel : MonoBehaviour
    {
        private void Start()
        {
            var data = GetComponent<CharacterSkinDataContainer>();

            this.ListenClosestModel<ICharacter2DSkin>()
                .Subscribe(s =>
                {
                    data.SetValue(s?.Character2DSkin, false);
                })
                .AddTo(gameObject);
        }
    }
}
