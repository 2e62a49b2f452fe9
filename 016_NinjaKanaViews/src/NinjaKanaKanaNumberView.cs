/*
 * Keeps a localized label showing the kana pool's current size, rewritten each time the pool's
 * reactive property emits.
 */
using NinjaKana;
using TextTools;
using UnityEngine;
using UniRx;
using Localization;

namespace NinjaKana.Views
{
    public class NinjaKanaKanaNumberView : BasicText
    {
        [SerializeField] private NinjaKanaPool _kanaPool;
        private const string LocaKey = "NinjaKana/Options/KanaNumber";

        private void Start()
        {
            // A null pool counts as 0, and the subscription is disposed when this game object is
            // destroyed.
            _kanaPool.Property.Select(p => p == null ? 0 : p.Length).Subscribe(OnKanaPoolChanged).AddTo(gameObject);
        }

        private void OnKanaPoolChanged(int n) 
        {
            SetText(new LocalizedString(LocaKey).Replace("#VALUE", n.ToString()));
        }
    }
}
