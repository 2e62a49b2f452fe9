/*
 * Disables the sibling virtual keyboard whenever the parent test reports a new answer. The value
 * current at Start is skipped, so subscribing does not disable the keyboard immediately.
 */
using InputSystemTools.VirtualKeyboards;
using Tools;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(VirtualKeyboard))]
public class TestVirtualKeyboardDisabler : MonoBehaviour
{
    VirtualKeyboard _keyboard;

    void Awake()
    {
        _keyboard = GetComponent<VirtualKeyboard>();
    }

    void Start()
    {
        var test = GetComponentInParent<TestDataContainer>();

        test.LastAnswer
            .SkipLatestValueOnSubscribe()
            .Subscribe(_ =>
            {
                _keyboard.Disable();
            })
            .AddTo(gameObject);
    }
}
