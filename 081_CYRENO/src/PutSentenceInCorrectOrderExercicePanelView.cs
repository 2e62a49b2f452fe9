/*
 * Runs a sentence-ordering exercise. Init shows the sentence meaning and passes the sentence to
 * the block container. When that container completes, its current answer is stored on the
 * exercise. SentenceAudio reads from the last initialized exercise, so Init must have run first.
 */
using Tools.Interfaces;
using TMPro;
using UniRx;
using UnityEngine;

public class PutSentenceInCorrectOrderExercicePanelView : LessonExercicePanelView<PutSentenceInCorrectOrderExercice>, ISentenceAudio
{
    [SerializeField] private TMP_Text _sentenceMeaningText = default;
    [SerializeField] private AnswerByBlocksDataContainer _answerByBlockDataContainer = default;

    private PutSentenceInCorrectOrderExercice _exercice;

    public IPlayableAudio SentenceAudio => _exercice.SentenceAudio;

    private void Start()
    {
        _answerByBlockDataContainer.OnCompleted.Subscribe(_ => OnExerciceCompleted()).AddTo(gameObject);
    }

    protected override void Init(PutSentenceInCorrectOrderExercice exercice)
    {
        _exercice = exercice;
        _sentenceMeaningText.text = exercice.SentenceMeaning;
        _answerByBlockDataContainer.Init(exercice.ExerciceSentence);
    }

    private void OnExerciceCompleted()
    {
        var answer = _answerByBlockDataContainer.GetCurrentAnswer();
        _exercice.SetAnswer(answer);
    }
}
