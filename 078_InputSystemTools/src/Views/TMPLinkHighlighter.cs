/*
 * Highlights clicked links in the sibling TMPLinkSelector's text by rewriting its rich text. On a
 * click, every link whose id is related to the clicked id gets its content wrapped in the
 * configured style. On unselect, that style is stripped from the content of the related links. Two
 * ids are related when they are equal or when their comma-separated lists share at least one
 * entry. Both subscriptions exist only while the component is enabled.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UniRx;
using UnityEngine;
using TMPro;
using TextTools;

namespace InputSystemTools.Views
{
    [RequireComponent(typeof(TMPLinkSelector))]
    public class TMPLinkHighlighter : MonoBehaviour
    {
        /// <summary>
        /// Style name passed to WithStyle and RemoveStyle.
        /// </summary>
        [SerializeField] private string _styleTag = "Selected";

        private TMPLinkSelector _scaner;
        private CompositeDisposable _disposable = new CompositeDisposable();

        private void Awake()
        {
            _scaner = GetComponent<TMPLinkSelector>();
        }

        private void OnEnable()
        {
            // A fresh group is needed on each enable, because a disposed CompositeDisposable
            // immediately disposes anything added to it later.
            _disposable = new CompositeDisposable();

            _scaner.OnLinkClicked
                .ThrottleFrame(1)
                .Select(l => l.LinkInfo)
                .Subscribe(OnLinkedClicked)
                .AddTo(_disposable);

            _scaner.OnLinkUnselected
                .Subscribe(OnLinkUnselected)
                .AddTo(_disposable);
        }

        private void OnDisable()
        {
            _disposable?.Dispose();
        }

        private void OnLinkedClicked(TMP_LinkInfo linkInfo)
        {
            // Clicks with empty link info are ignored.
            if (linkInfo.IsEmpty())
            {
                return;
            }

            AddSelectedStyle(linkInfo.GetLinkID());
        }

        private void OnLinkUnselected(string id)
        {
            RemoveSelectedStyle(id);
        }

        private void RemoveSelectedStyle(string id)
        {
            string currentText = _scaner.Text.text;
            _scaner.Text.text = RemoveAllLinksFromId(currentText, id);
        }

        private void AddSelectedStyle(string id)
        {
            string currentText = _scaner.Text.text;
            _scaner.Text.text = SelectAllLinksFromId(currentText, id);
        }

        private MatchCollection MatchesAllLinks(string text)
        {
            // Group 1 is the link id (word characters and the listed punctuation). Group 2 is the
            // inner content, matched lazily up to the first closing link tag. Group 0 is the whole
            // link.
            return Regex.Matches(text, @"<link=([\w,/:|’-]+)>(.*?)<\/link>");
        }

        private bool IsRelatedToId(string linkId, string selectedLinkId)
        {
            if (selectedLinkId == linkId)
            {
                return true;
            }

            // Two different single ids are unrelated.
            if (linkId.Contains(",") == false && selectedLinkId.Contains(",") == false)
            {
                // One is a unique id
                return false;
            }

            // Example: "a,b" and "b,c" share "b", so they are related; "a" and "a,b" are related
            // too.
            return linkId.Split(",").Intersect(selectedLinkId.Split(",")).Count() > 0;
        }

        private string SelectAllLinksFromId(string text, string id)
        {
            // Matches come from the text as it was on entry, while each replacement is applied to
            // the running text.
            foreach (Match match in MatchesAllLinks(text))
            {
                string linkId = match.Groups[1].Value;
                if (IsRelatedToId(linkId, id))
                {
                    string linkString = match.Groups[0].Value;
                    string content = match.Groups[2].Value;
                    text = AddSelectionToLink(text, linkString, content, linkId);
                }
            }

            return text;
        }

        private string AddSelectionToLink(string text, string linkString, string content, string linkId)
        {
            string selectedContent = content.WithStyle(_styleTag);
            selectedContent = selectedContent.Link(linkId);

            // string.Replace changes every identical occurrence of the link in the text, not just
            // this match.
            return text.Replace(linkString, selectedContent);
        }

        private string RemoveAllLinksFromId(string text, string id)
        {
            MatchCollection self = MatchesAllLinks(text);

            foreach (Match match in self)
            {
                string linkString = match.Groups[0].Value;
                string linkId = match.Groups[1].Value;
                string content = match.Groups[2].Value;
                if (IsRelatedToId(linkId, id))
                {
                    text = RemoveSelectionFromLink(text, linkString, content);
                }
            }

            return text;
        }

        private string RemoveSelectionFromLink(string text, string linkString, string content)
        {
            // Strips the style only inside the link's content, then swaps the rebuilt link into
            // the full text.
            string nonSelectedLink = linkString.Replace(content, content.RemoveStyle(_styleTag));
            return text.Replace(linkString, nonSelectedLink);
        }
    }
}
