/*
 * Shows the current test question's first answer as highlighted bold text, hiding the view when
 * there is no question or the answer is a sentence answer. For Japanese-word questions it adds the
 * other form of the word and a smaller meaning line.
 */
using TextTools;
using Japanese;
using UniRx;

public class TestQuestionAnswerTextView : BasicText
{
    private TestDataContainer _data;

    protected override void Awake()
    {
        base.Awake();

        _data = GetComponentInParent<TestDataContainer>();
    }

    private void Start()
    {
        // AddTo disposes this on destroy only, so updates still arrive while Show(false) has the
        // object deactivated.
        _data.CurrentQuestion.Subscribe(OnQuestionChanged).AddTo(gameObject);
    }

    private void OnQuestionChanged(TestQuestion testQuestion)
    {
        if (testQuestion == null || testQuestion.Answer is ISentenceAnswer)
        {
            Show(false);
        }
        else
        {
            Show(true);
            SetText(GetText(testQuestion));
        }
    }

    private string GetText(TestQuestion testQuestion)
    {
        string answer = testQuestion.Answer.GetFirstAnswer();
        string text = answer.WithStyle(TextStyle.TestElementHighlight).Bold();

        if (testQuestion is IJapaneseWordRelated japaneseWordRelated)
        {
            var word = japaneseWordRelated.JapaneseWord;

            // An answer matching the written form gets the reading added only if kanji are
            // present; any other answer gets the written form.
            if (answer == word.Word)
            {
                if (word.HasKanji())
                {
                    text += $" ({word.Reading})";
                }
            }
            else
            {
                text += $" ({word.Word})";
            }

            text += "<br>" + word.Meaning.WithStyle(TextStyle.Meaning).Size(0.8f);
            return text;
        }

        return text;
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
