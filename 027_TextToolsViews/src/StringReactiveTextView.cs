/*
 * Copies each string from the nearest parent string container into the label until destroyed.
 */
using UniRx;
using System;
using Tools;

namespace TextTools.Views
{
    internal sealed class StringReactiveTextView : BasicText
    {
        private void Start()
        {
            GetComponentInParent<ReactiveStringDataContainer>().Property.Subscribe(SetText).AddTo(gameObject);
        }
    }
}
