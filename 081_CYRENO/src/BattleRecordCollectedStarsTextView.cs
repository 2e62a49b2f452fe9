/*
 * Shows collected stars over the total gold stars, followed by the star emoji string. It refreshes
 * on enable and after each finished battle whose second tuple value is true.
 */
using TMPro;
using Tools;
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
        // Subscribed in Awake and bound to the GameObject, so the text also updates while the view
        // is disabled.
        BattleEvents.Instance.OnBattleFinished.Subscribe(t => 
        {
            if (!t.Item2)
            {
                return;
            }

            RefreshView();
        }).AddTo(gameObject);
    }

    private void OnEnable()
    {
        RefreshView();
    }

    private void RefreshView()
    {
        BattleSavedDataHolder.BattleStarsRecap starsRecap = _battleSavedData.GetBattleStarsRecap();
        string starsEmoji = _battleIconData.GetStarEmojiString();
        // Produces text such as "12 / 30 " followed by the emoji string.
        string text = $"{starsRecap.Stars} / {starsRecap.TotalGoldStars} {starsEmoji}";
        _text.text = text;
    }
}
