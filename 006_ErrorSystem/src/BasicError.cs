/*
 * Immutable error description carrying a code, a message and UI options; ErrorManager builds it
 * from exceptions and sends it to OnError subscribers, who read these flags.
 */
using System;
using UnityEngine.Events;

namespace ErrorSystem
{
    public record BasicError : IError
    {
        public int Code { get; init; }
        public string Text { get; init; }
        public bool ShowContactSupport { get; init; }
        public UnityAction RetryAction { get; init; }
        public bool ShowExitGameButton { get; init; }
        /// <summary>
        /// Derived from the callback rather than stored, so it cannot disagree with RetryAction.
        /// </summary>
        public bool AllowRetry => RetryAction != null;
        
        public BasicError(int Code, string Text, bool ShowContactSupport = false, UnityAction RetryAction = null, bool ShowExitGameButton = false)
        {
            this.Code = Code;
            this.Text = Text;
            this.ShowContactSupport = ShowContactSupport;
            this.RetryAction = RetryAction;
            this.ShowExitGameButton = ShowExitGameButton;
        }

        /// <summary>
        /// Only the text carries over; the code and options are dropped.
        /// </summary>
        public Exception ToException()
        {
            return new Exception(Text);
        }
    }
}
