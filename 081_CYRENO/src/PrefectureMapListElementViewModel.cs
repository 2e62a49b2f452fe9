/*
 * Holds what one prefecture list row displays: its label text, its click action, whether the
 * background and the indicator are shown, and whether the row can be a UI navigation target.
 * PrefectureListView creates one for each row it populates.
 */
using InputSystemTools;
using MVVM.Interfaces;
using Tools.Interfaces;
using UnityEngine.Events;

public record PrefectureMapListElementViewModel : IText, IClickAction, IDisplayBackground, IDisplayIndicator, IUINavigationTargetEnable
{
    public PrefectureMapListElementViewModel(
        string Text,
        UnityAction ClickAction,
        bool DisplayBackground,
        bool DisplayIndicator,
        bool UINavigationTargetEnable)
    {
        this.DisplayBackground = DisplayBackground;
        this.DisplayIndicator = DisplayIndicator;
        this.UINavigationTargetEnable = UINavigationTargetEnable;
        this.Text = Text;
        this.ClickAction = ClickAction;
    }

    public string Text { get; init; }
    public UnityAction ClickAction { get; init; }
    public bool DisplayBackground { get; init; }
    public bool DisplayIndicator { get; init; }
    public bool UINavigationTargetEnable { get; init; }
}
