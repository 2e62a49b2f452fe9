/*
 * Switches the romaji-to-kana converter between katakana and hiragana to match the expected answer
 * of each non-null current question, then clears any pending input. The subscription lives only
 * while the component is enabled, and the serial disposable is also tied to the game object's
 * lifetime.
 */
using Japanese;
using Japanese.VirtualKeyboards;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(InputFieldRomajiToKanaConverter))]
public class InputRomajiConverterTogglerAccordingToTestedEntry : MonoBehaviour
{
    private readonly SerialDisposable _disposable = new SerialDisposable();
    private InputFieldRomajiToKanaConverter _converter;

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _converter = GetComponent<InputFieldRomajiToKanaConverter>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = GetComponentInParent<TestDataContainer>()
            .CurrentQuestion
            .Where(q => q != null)
            .Subscribe(OnQuestionChanged);
    }

    private void OnQuestionChanged(TestQuestion testQuestion)
    {
        // Only the first character of the first accepted answer decides the mode, so an answer
        // with mixed scripts follows its opening character.
        bool nextAnswerShouldBeKatakana = testQuestion.Answer.GetFirstAnswer()[0].IsKatakana();
        _converter.SetMode(nextAnswerShouldBeKatakana
            ? InputFieldRomajiToKanaConverter.Mode.Katakana
            : InputFieldRomajiToKanaConverter.Mode.Hiragana);

        _converter.ResetInput();
    }
    
    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
