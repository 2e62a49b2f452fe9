/*
 * Turns a GameObject on or off to follow a reactive bool variable, and can invert the mapping. The
 * subscription is made in Start and is disposed with this GameObject.
 */
using UniRx;
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectDisplayerBasedOnBoolVariable : MonoBehaviour
    {
        [SerializeField] private BoolReactiveVariable _variable;
        [SerializeField] private GameObject _content = default;
        [SerializeField] private bool _hideIfTrue = default;

        private void Start()
        {
            _variable
                .Property
                .Subscribe(t =>
                {
                    // With _hideIfTrue set, a value of true gives Show(false), which hides the
                    // content.
                    Show(_hideIfTrue ? !t : t);
                })
                .AddTo(gameObject);
        }

        private void Show(bool show)
        {
            _content.SetActive(show);
        }
    }
}
