using System;
using Unity.PlatformToolkit;

namespace PlatformToolkitHelper
{
    /// <summary>
    /// Platform Toolkit の保存時のエラーをユーザーに通知するための補助クラス。
    ///
    /// 保存処理はエラーを例外として投げずに <see cref="PlatformToolkitSaveStorage.OnError"/> へ通知する。
    ///
    /// <code>
    /// var storage = await PlatformToolkitSaveStorage.CreateAsync(savingSystem, PlatformToolkitSaveStorage.DefaultFlushDelay);
    /// var saveErrorNotifier = new SaveErrorNotifier(ex =&gt; ...);
    /// storage.OnError.Subscribe(ex =&gt; saveErrorNotifier.OnSaveError(ex));
    /// storage.OnFlushSucceeded.Subscribe(_ =&gt; saveErrorNotifier.OnSavesCommitted());
    /// </code>
    /// </summary>
    public sealed class SaveErrorNotifier
    {
        private readonly Action<Exception> _showError;
        /// <summary>
        /// Stays true from the first shown error until a flush succeeds, so repeated failures show
        /// only once.
        /// </summary>
        private bool _errorShown;

        public SaveErrorNotifier(Action<Exception> showError)
        {
            _showError = showError;
        }

        /// <summary>
        /// 保存エラーを通知する。
        /// <see cref="InvalidAccountException"/> はサインアウト時にログインを促す側の責務のため、このクラスでは通知しない。
        /// </summary>
        public void OnSaveError(Exception exception)
        {
            // エラーは保存のたびに発行されうるため、正常な保存が確認されるまでは再度通知しない。
            if (exception is InvalidAccountException || _errorShown)
            {
                return;
            }
            _errorShown = true;
            _showError.Invoke(exception);
        }

        public void OnSavesCommitted()
        {
            // Called on flush success so the next failure is shown again.
            _errorShown = false;
        }
    }
}
