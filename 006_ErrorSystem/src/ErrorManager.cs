/*
 * Central error channel: callers push errors through either NotifyError overload, and every
 * current OnError subscriber receives them through the shared static Instance.
 */
using System;
using UniRx;
using UnityEngine.Events;

namespace ErrorSystem
{
    public class ErrorManager
    {
        public IObservable<IError> OnError => _onError;

        /// <summary>
        /// A plain Subject keeps no history, so errors raised before anyone subscribes are not
        /// replayed.
        /// </summary>
        private readonly Subject<IError> _onError = new();
        private const int GenericErrorCode = 99;

        private static ErrorManager _instance;
        public static ErrorManager Instance
        {
            get
            {
                _instance ??= new ErrorManager();
                return _instance;
            }
        }

        public void NotifyError(IError error)
        {
            _onError.OnNext(error);
        }
        
        public void NotifyError(Exception exception, bool contactSupport = false, UnityAction retryAction = null)
        {
            // Exceptions become code 99 with only their message kept, and the exit-game flag stays
            // false.
            _onError.OnNext(new BasicError(GenericErrorCode,exception.Message, contactSupport, retryAction));
        }
    }
}
