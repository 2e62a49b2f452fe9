/*
 * Button that is enabled only while the closest rank model reports a rank of zero or below;
 * clicking it shows a tooltip whose #VALUE placeholder is replaced by the selected leaderboard's
 * minimum-score text, in bold.
 */
namespace Main
{
    using PlayFabHelper;
    using TextTools;
    using Tools;
    using UniRx;
    using UnityEngine;

    public class LeaderboardScoreTooLowInfoDisplayerButton : UITools.BasicButton
    {
        [SerializeField] private Tooltips.TooltipBlueprint _tooltip;
        [SerializeField] private Tools.GameText _text;
        [SerializeField] private ReactiveLeaderboardVariable _leaderboardSelected;

        /// <summary>
        /// Holds the current rank subscription: OnEnable replaces it and OnDisable disposes it, and
        /// AddTo in Awake also ties it to the GameObject.
        /// </summary>
        private readonly UniRx.SerialDisposable _disposable = new UniRx.SerialDisposable();

        private void Awake()
        {
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Null ranks are skipped, so the button keeps its last state; for example, rank 0
            // enables the button and rank 12 disables it.
            _disposable.Disposable = this.ListenClosestModel<Tools.Interfaces.IRank>()
                                         .Where(r => r != null)
                                         .Subscribe(rank => { base.Enable(rank.Rank <= 0);
                                         });
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        protected override void ClickAction()
        {
            // Creates a tooltip from the blueprint, sets its text, then shows it.
            Tooltips.TooltipBuilderExtensions.Show(Tooltips.TooltipBuilderExtensions.SetText(Tools.MonoSingleton<Tooltips.TooltipManager>.Instance.Create(_tooltip), GetText(_leaderboardSelected.Value.GetMinScoreText())));
        }

        private string GetText(string minScoreText)
        {
            return Tools.ToolsExtensions.WithParameters(_text, ("#VALUE", minScoreText.Bold()));
        }
    }
}
