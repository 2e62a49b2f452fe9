/*
 * Each time the parent LessonDataContainer emits a non-null exercice, sets the sibling
 * romaji-to-kana converter to katakana or hiragana and clears its input. The subscription lives
 * from OnEnable to OnDisable.
 */
using Japanese;
using Japanese.VirtualKeyboards;
using Tools;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(InputFieldRomajiToKanaConverter))]
public class InputRomajiConverterTogglerAccordingToExerciceTopic : MonoBehaviour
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
        _disposable.Disposable = GetComponentInParent<LessonDataContainer>()
            .CurrentExercice
            .Where(e => e != null)
            .Subscribe(OnQuestionChanged);
    }

    private void OnQuestionChanged(Exercice exercice)
    {
        // Exercices that are not text-answer based leave the converter's mode and input untouched.
        if (exercice is TextAnswerBasedExercice textSource)
        {
            var content = textSource.GetCorrectAnswer();

            // Only the answer's first character decides the mode: katakana selects Katakana,
            // anything else selects Hiragana.
            bool isKatakana = content[0].IsKatakana();
            _converter.SetMode(isKatakana
                ? InputFieldRomajiToKanaConverter.Mode.Katakana
                : InputFieldRomajiToKanaConverter.Mode.Hiragana);
            _converter.ResetInput();
        }
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
