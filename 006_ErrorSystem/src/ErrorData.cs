using Tools;
using UnityEngine;
using UnityEngine.Events;

namespace ErrorSystem
{
    /// <summary>
    /// Asset holding one known error, shared by the components that report it. It has no retry
    /// action, so the popup offers no retry for it.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Errors/Error Data")]
    public class ErrorData : ScriptableObject, IError
    {
        [SerializeField]
        private int _code;
        [SerializeField]
        private GameText _text;
        [SerializeField]
        private bool _showContactSupport;

        public int Code => _code;

        public string Text => _text;

        public bool ShowContactSupport => _showContactSupport;

        public UnityAction RetryAction => null;

        public bool AllowRetry => RetryAction != null;

        public bool ShowExitGameButton => false;

        /// <summary>
        /// The asset is shared, so it is left as is and a copy with the given text is returned.
        /// </summary>
        public IError OverrideText(string text)
        {
            return new BasicError(Code, text, ShowContactSupport);
        }
    }
}
