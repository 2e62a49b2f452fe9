/*
 * While enabled, switches the romaji-to-kana converter between katakana and hiragana for each
 * non-null question, then resets the converter's input. The mode is picked from the first
 * character of the question's first accepted answer.
 */
using System.Linq;
using Japanese;
using Japanese.VirtualKeyboards;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(InputFieldRomajiToKanaConverter))]
public class InputRomajiConverterTogglerAccordingToTestedEntry : MonoBehaviour
{
    readonly SerialDisposable _disposable = new SerialDisposable();

    InputFieldRomajiToKanaConverter _converter;

    void Awake()
    {
        // Binding the disposable to the GameObject also disposes any live subscription when the
        // object is destroyed, not only on disable.
        _disposable.AddTo(gameObject);
        _converter = GetComponent<InputFieldRomajiToKanaConverter>();
    }

    void OnEnable()
    {
        _disposable.Disposable = GetComponentInParent<TestDataContainer>().CurrentQuestion
            .Where(q => q != null)
            .Subscribe(OnQuestionChanged);
    }

    void OnQuestionChanged(TestQuestion testQuestion)
    {
        // Only the first character decides the mode. For example, an answer starting with a
        // katakana character selects Katakana for the whole entry, even if later characters are
        // hiragana.
        var isKatakana = testQuestion.Answer.GetFirstAnswer()[0].IsKatakana();
        _converter.SetMode(isKatakana ? InputFieldRomajiToKanaConverter.Mode.Katakana : InputFieldRomajiToKanaConverter.Mode.Hiragana);
        _converter.ResetInput();
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
