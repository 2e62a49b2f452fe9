/*
 * Locks the answer input while a result is shown and unlocks it for each new non-null question.
 * The input field's interactable state, the keyboard icon and, when _alsoHideKeyboard is set, the
 * virtual keyboard object all follow the same flag. Subscriptions exist only between OnEnable and
 * OnDisable, and the old set is disposed before each new one is made.
 */
using System;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(TMP_InputField))]
public class TestInputFieldEnablerAccordingToQuestionStatus : MonoBehaviour
{
    [SerializeField] private GameObject _virtualKeyboard;

    [SerializeField]
    private Image _keyboardIcon;

    /// <summary>
    /// When this is false, _virtualKeyboard is never touched and may be left unassigned, but
    /// _keyboardIcon is always used and must be set.
    /// </summary>
    [SerializeField] private bool _alsoHideKeyboard;

    private TMP_InputField _inputField;

    private void Awake()
    {
        _inputField = GetComponent<TMP_InputField>();
    }

    private void OnEnable()
    {
        _disposable?.Dispose();
        _disposable = new CompositeDisposable();
        var testData = GetComponentInParent<TestDataContainer>();
        testData.LastAnswer.Where(lastAnswer => lastAnswer != null && lastAnswer.DisplayResult).
            Subscribe(_ => EnableInputField(false)).AddTo(_disposable);
        testData.CurrentQuestion.Where(q => q != null).Subscribe(_ => EnableInputField(true)).AddTo(_disposable);
    }

    private void EnableInputField(bool enable)
    {
        _inputField.interactable = enable;
        _keyboardIcon.enabled = enable;
        if (_alsoHideKeyboard)
        {
            _virtualKeyboard.SetActive(enable);
        }
    }

    private void OnDisable()
    {
        _disposable?.Dispose();
    }

    private CompositeDisposable _disposable = new CompositeDisposable();
}
