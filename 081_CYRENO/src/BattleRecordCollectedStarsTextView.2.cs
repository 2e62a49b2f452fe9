/*
 * Shows the collected stars over the total gold stars, followed by the star emoji string. The text
 * refreshes on enable and after each battle that finishes with a win.
 */
using TMPro;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class BattleRecordCollectedStarsTextView : MonoBehaviour
{
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;
    [SerializeField]
    private BattleStarIconData _battleIconData;

    private TMP_Text _text;

    private void Awake()
    {
        _text = GetComponent<TMP_Text>();

        // This is subscribed once and tied to the GameObject, so it also fires while the object is
        // disabled, until it is destroyed.
        BattleEvents.Instance.OnBattleFinished
            .Subscribe(won =>
            {
                // The event's boolean is treated as a win flag; after a loss the text is left as
                // it is.
                if (won) RefreshView();
            })
            .AddTo(gameObject);
    }

    private void OnEnable()
    {
        RefreshView();
    }

    private void RefreshView()
    {
        var starsRecap = _battleSavedData.GetBattleStarsRecap();
        var starEmoji = _battleIconData.GetStarEmojiString();
        var contentText = $"{starsRecap.Stars} / {starsRecap.TotalGoldStars} {starEmoji}";
        _text.text = contentText;
    }
}
