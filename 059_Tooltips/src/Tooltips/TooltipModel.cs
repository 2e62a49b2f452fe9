/*
 * An immutable record holding a tooltip's content and layout, with defaults for every field.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tooltips
{
    public record TooltipModel(
        Vector2 ClickPosition = default,
        float VerticalOffset = 60,
        string Text = "",
        Sprite Image = null,
        string Title = null,
        string SubText = "",
        string Tag = "none",
        IPlayableAudio Audio = null,
        bool IsSubTooltip = false)
    {
        /// <summary>
        /// Title defaults to null while Text and SubText default to "". Each Has check treats null
        /// and empty the same, so all three start out false.
        /// </summary>
        public bool HasTitle => !string.IsNullOrEmpty(Title);
        public bool HasImage => Image != null;
        public bool HasSubText => !string.IsNullOrEmpty(SubText);
        public bool HasText => !string.IsNullOrEmpty(Text);
    }
}
