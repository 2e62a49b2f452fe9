/*
 * Listens for link clicks in the TextMeshPro text on the same object and, for links whose ID names
 * a localization term, looks that term up in a dictionary and shows its text in a tooltip. The
 * required TMPLinkSelector supplies the clicks, and the subscription ends when the game object is
 * destroyed.
 */
using System;
using InputSystemTools.Views;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;

namespace Tooltips.Views
{
    [RequireComponent(typeof(TMPLinkSelector))]
    public class LocalizationTooltipInTextOpener : MonoBehaviour
    {
        [SerializeField]
        private GameTextDictionaryVariable _localizationDictionary;
        [SerializeField]
        private TooltipBlueprint _tooltip;
        [SerializeField]
        private float _verticalOffset = 60f;
        private const string TooltipTag = "LocalizationTooltip";

        private void Start()
        {
            GetComponent<TMPLinkSelector>().OnLinkClicked.Subscribe(OnLinkClicked).AddTo(gameObject);
        }

        private void OnLinkClicked(TMPLinkClickInfo selectionInfo)
        {
            ShowTooltipIfNeeded(selectionInfo);
        }

        private void ShowTooltipIfNeeded(TMPLinkClickInfo selectionInfo)
        {
            TMP_LinkInfo linkInfo = selectionInfo.LinkInfo;
            var linkID = linkInfo.GetLinkID();
            // Only IDs starting with this prefix are handled; any other link is ignored.
            if (!linkID.StartsWith("localization-"))
            {
                return;
            }

            // Replace strips every occurrence of the prefix, so "localization-gold" becomes the
            // term "gold".
            string localizationTerm = linkID.Replace("localization-", "");
            Tools.Interfaces.IGameText text = _localizationDictionary.GetText(localizationTerm);
            // A term the dictionary does not know produces no tooltip.
            if (text == null)
            {
                return;
            }
            MonoSingleton<TooltipManager>.Instance.Create(_tooltip)
                .SetVerticalOffset(_verticalOffset)
                .SetTag(TooltipTag)
                .SetText(text.GetText())
                .Show();
        }
    }
}
