/*
 * Each time it is enabled, it shows exactly one of two kana keyboards, choosing the full one when
 * the FullKanaKeyboardForTest option is on.
 */
using Japanese;
using UnityEngine;

public class TestFullKanaKeyboardSwitcher : MonoBehaviour
{
    public TestFullKanaKeyboardSwitcher()
    {
    }
    [SerializeField]
    private GameObject _testKanaKeyboard;
    [SerializeField]
    private GameObject _fullKanaKeyboard;

    private void OnEnable()
    {
        bool fullKeyboard = GameOptions.Instance.FullKanaKeyboardForTest.Value;

        _testKanaKeyboard.SetActive(!fullKeyboard);
        _fullKanaKeyboard.SetActive(fullKeyboard);
    }
}
