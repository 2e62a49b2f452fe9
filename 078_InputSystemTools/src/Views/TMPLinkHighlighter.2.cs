/*
 * Highlights the link a user clicks in a TextMeshPro text by rewriting the text markup. It listens
 * to the sibling TMPLinkSelector. On a click it wraps the content of every link related to the
 * clicked id in the configured style, and on unselection it removes that style again. Links are
 * found with a regular expression, and ids count as related when they are equal or when their
 * comma-separated parts overlap.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UniRx;
using System;
using TextTools;
using System.Linq;


namespace InputSystemTools.Views
{
    [RequireComponent(typeof(TMPLinkSelector))]
    public class TMPLinkHighlighter : MonoBehaviour
    {
        [SerializeField] private string _styleTag = "Selected";
        private TMPLinkSelector _scaner;
        private CompositeDisposable _disposable = new CompositeDisposable();

        private void Awake()
        {
            _scaner = GetComponent<TMPLinkSelector>();
        }

        private void OnEnable()
        {
            _disposable = new CompositeDisposable();
            // The selector emits the unselection synchronously before the click, so throttling the
            // click by one frame lets the old style be removed before the new one is added. Only
            // the last click within a frame gets through.
            _scaner.OnLinkClicked.ThrottleFrame(1)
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
            if(!linkInfo.IsEmpty())
            {
                AddSelectedStyle(linkInfo.GetLinkID());
            }
        }

        private void OnLinkUnselected(string id)
        {
            RemoveSelectedStyle(id);
        }

        private void RemoveSelectedStyle(string id)
        {
            var text = _scaner.Text.text;
            // Assigning the text property makes TextMeshPro re-parse the markup, so the style
            // change appears on screen.
            _scaner.Text.text = RemoveAllLinksFromId(text, id);
        }

        private void AddSelectedStyle(string id)
        {
            var text = _scaner.Text.text;
            _scaner.Text.text = SelectAllLinksFromId(text, id);
        }

        private MatchCollection MatchesAllLinks(string text)
        {
            // Group 1 is the link id and group 2 the link content, matched lazily so each link
            // ends at its own closing tag.
            return Regex.Matches(text, @"<link=([\w,/:|’-]+)>(.*?)<\/link>");
        }
        /// <summary>
        /// Equal ids match. Otherwise, if either id contains a comma, both are split on commas and
        /// count as related when they share any part: "a,b" and "b,c" share "b", and "a" and "a,b"
        /// share "a", while "a" and "b" are unrelated.
        /// </summary>
        private bool IsRelatedToId(string linkId, string selectedLinkId)
        {
            if(selectedLinkId == linkId)
            {
                return true;
            }
            if(!linkId.Contains(",") && !selectedLinkId.Contains(","))
            {
                return false;
            }
            return linkId.Split(",").Intersect(selectedLinkId.Split(",")).Count() > 0;
        }
        private string SelectAllLinksFromId(string text, string id)
        {
            // Matches are taken from the text before any change. Each replacement then searches
            // for that original markup in the text updated so far.
            foreach (Match match in MatchesAllLinks(text))
            {
                var linkId = match.Groups[1].Value;

                if(IsRelatedToId(linkId, id))
                {
                    var linkString = match.Groups[0].Value;
                    var content = match.Groups[2].Value;
                    text = AddSelectionToLink(text, linkString, content, linkId);
                }
            }
            return text;
        }
        private string AddSelectionToLink(string text, string linkString, string content, string linkId)
        {
            var newContent = content.WithStyle(_styleTag);
            newContent = newContent.Link(linkId);
            // String.Replace rewrites every identical occurrence of the link markup, not only the
            // matched one.
            return text.Replace(linkString, newContent);
        }

        private string RemoveAllLinksFromId(string text, string id)
        {
            foreach (Match match in MatchesAllLinks(text))
            {
                var linkString = match.Groups[0].Value;
                var linkId = match.Groups[1].Value;
                var content = match.Groups[2].Value;

                if(IsRelatedToId(linkId, id))
                {
                    text = RemoveSelectionFromLink(text, linkString, content);
                }
            }
            return text;
        }

        private string RemoveSelectionFromLink(string text, string linkString, string content)
        {
            // Only the content inside the link markup is rewritten, so the link tags and id stay
            // as they were.
            var newContent = linkString.Replace(content, content.RemoveStyle(_styleTag));
            return text.Replace(linkString, newContent);
        }
    }
}
