/*
 * Disables the sibling virtual keyboard each time a new answer is recorded. The value present at
 * subscription is skipped, so the keyboard is not disabled at start.
 */
using InputSystemTools.VirtualKeyboards;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(VirtualKeyboard))]
public class TestVirtualKeyboardDisabler : MonoBehaviour
{
    private VirtualKeyboard _keyboard;

    private void Awake()
    {
        _keyboard = GetComponent<VirtualKeyboard>();        
    }

    private void Start()
    {
        GetComponentInParent<TestDataContainer>().LastAnswer.SkipLatestValueOnSubscribe().Subscribe(_ =>
        {
            _keyboard.Disable();
        }).AddTo(gameObject);
    }
}
