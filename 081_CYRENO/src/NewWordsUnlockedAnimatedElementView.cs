/*
 * Animates one unlocked word or kanji flying from a random point in a start area to a target. It
 * activates itself, sets its text, grows from zero scale, moves to the target, and then
 * deactivates itself, so it can be reused.
 */
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewWordsUnlockedAnimatedElementView : MonoBehaviour
{
    private const float AnimationDuration = 3f;
    private const float AnimationDelta = 0.7f;
    private const float SpawnDelayMax = 0.2f;
    private static readonly Ease AnimationEase = Ease.InQuint;

    private TMP_Text _text;
    private RectTransform _rect;
    /// <summary>
    /// The lookup includes inactive children, because the text may be requested before the object
    /// has been activated.
    /// </summary>
    private TMP_Text Text
    {
        get
        {
            if (_text == null)
            {
                _text = GetComponentInChildren<TMP_Text>(includeInactive: true);
            }
            return _text;
        }
    }
    private RectTransform Rect
    {
        get
        {
            if (_rect == null)
            {
                _rect = GetComponent<RectTransform>();
            }
            return _rect;
        }
    }

    public void Show(string word, bool isKanji, RectTransform initTransform, RectTransform target)
    {
        // The old text is cleared before activation, and the new text is set only once the scale
        // is zero, so the previous word is never visible.
        Text.text = "";
        var randomPosition = GetStartPosition(initTransform);
        Rect.localPosition = randomPosition;
        Show(true);

        var sequence = DOTween.Sequence();
        // The ease is applied to the whole sequence. The spawn time ranges from 0 to 0.2 seconds.
        sequence
            .Append(Rect.DOScale(0f, 0f))
            .AppendCallback(() => FormatText(word, isKanji))
            .Append(Rect.DOScale(1f, Random.Range(0f, SpawnDelayMax)))
            .Append(Rect.DOMove(target.position, GetAnimationDuration(), snapping: false))
            .SetEase(AnimationEase)
            .AppendCallback(() => Show(false));
    }

    private void FormatText(string word, bool isKanji)
    {
        Text.text = word;
        Text.color = isKanji ? ColorConstants.Instance.KanjiColor : Color.white;
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private Vector2 GetStartPosition(RectTransform initTransform)
    {
        return initTransform.GetRandomLocalPositionInside();
    }

    private float GetAnimationDuration()
    {
        // Gives a travel time between 2.3 and 3.7 seconds, so the elements arrive at different
        // moments.
        return Random.Range(AnimationDuration - AnimationDelta, AnimationDuration + AnimationDelta);
    }
}
