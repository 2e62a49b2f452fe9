/*
 * Draws an animated line between one word element and the flash card it was correctly matched to.
 * Every instance listens to the same parent handler and ignores wrong pairings and responses for
 * other words. The line runs from the element selected first to the one selected last. Drawn lines
 * are cleared whenever the lesson's current exercise changes.
 */
using UILineDrawing;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(UILineRenderer))]
public class LineDrawerBetweenTwoAssociatedElements : MonoBehaviour
{
    [SerializeField, Tooltip("The corresponding word data")]
    private AssociationExerciceWordElementDataContainer _wordData = default;
    [SerializeField] private float _drawAnimationSec = 1;
    [SerializeField] private int _nAnimationPoints = 29;

    private UILineRenderer _lineRenderer;
    private RectTransform _wordElementRectTransform;

    private void Awake()
    {
        _wordElementRectTransform = _wordData.GetComponent<RectTransform>();
        _lineRenderer = GetComponent<UILineRenderer>();
    }

    private void Start()
    {
        // SkipLatestValueOnSubscribe ignores the exercise current at subscription, so only later
        // changes clear the lines.
        GetComponentInParent<LessonDataContainer>().CurrentExercice.SkipLatestValueOnSubscribe().Subscribe(_ => ClearDrawnLines()).AddTo(gameObject);

        GetComponentInParent<AssociationExerciceAssociationHandler>().OnAssociationDone.Subscribe(OnAssociationDone).AddTo(gameObject);
    }

    private void OnAssociationDone(AssociationExerciceResponse response)
    {
        if (!response.IsCorrect || response.WordElement.Word != _wordData.DictionaryEntry.Value)
            return;

        var flashCardRectTransform = response.FlashCardElement.GetComponent<RectTransform>();

        // Example: if the word was picked and then the card, IsFlashCardSelectedLast is true and
        // the line goes from the word to the card.
        var fromRectTransform = response.IsFlashCardSelectedLast ? _wordElementRectTransform : flashCardRectTransform;
        var toRectTransform = response.IsFlashCardSelectedLast ? flashCardRectTransform : _wordElementRectTransform;

        _lineRenderer.DrawLine(fromRectTransform, toRectTransform, _drawAnimationSec, _nAnimationPoints);
    }

    private void ClearDrawnLines()
    {
        _lineRenderer.Clear();
    }
}
