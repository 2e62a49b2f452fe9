/*
 * Mirrors every Unity log message into a scrollable text view. It subscribes to
 * Application.logMessageReceived for the object's lifetime and appends each message, coloured by
 * log type, to a StringBuilder. That builder holds the full text until ClearLogs runs. Each
 * refresh rewrites the whole text and then moves the scrollbar after a short delay.
 */
using System.Collections;
using System.Text;
using TextTools;
using Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DevConsole
{
    public class DevConsoleLogDisplayer : MonoBehaviour
    {
        [SerializeField] TMP_Text _text;
        [SerializeField] ScrollRect _scrollRect;

        readonly StringBuilder _sb = new();
        
        void Awake()
        {
            Application.logMessageReceived += OnLogMessageReceived;
        }

        void OnDestroy()
        {
            Application.logMessageReceived -= OnLogMessageReceived;
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            var formattedText = condition.Color(GetLogColor(type));
            _sb.AppendLine(formattedText);
            RefreshView();
        }

        /// <summary>
        /// Errors are red and warnings are yellow. Every other type, including Exception and
        /// Assert, is white.
        /// </summary>
        Color GetLogColor(LogType type) => type switch
        {
            LogType.Error => Color.red,
            LogType.Warning => Color.yellow,
            _ => Color.white
        };

        public void ClearLogs()
        {
            _sb.Clear();
            RefreshView();
        }

        public void CopyLogs()
        {
            Utils.CopyText(_sb.ToString());
        }

        void RefreshView()
        {
            _text.text = _sb.ToString();
            UpdateScroll();
        }

        public void UpdateScroll()
        {
            // StartCoroutine cannot run on an inactive GameObject, so scrolling is skipped while
            // the console is hidden.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(RefreshScrollRoutine());
            }
        }

        IEnumerator RefreshScrollRoutine()
        {
            // The delay gives the text layout time to update before the scrollbar is set to 0.
            yield return new WaitForSeconds(0.3f);
            _scrollRect.verticalScrollbar.value = 0;
        }
    }
}
