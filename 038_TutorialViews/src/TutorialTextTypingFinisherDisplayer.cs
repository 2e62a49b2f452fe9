/*
 * Links the tutorial manager's finisher events to the listed text typers. ShowFinisher(true)
 * replaces the subscriptions to every listed typer's full-text event. ShowFinisher(false) calls
 * DestroyFinisher once per listed non-null typer, and that stops and destroys the held typer's
 * GameObject only when one is held. All subscriptions end with this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;
using UITools;
using TextTools;
using UniRx;

namespace Tutorial.Views
{
    public class TutorialTextTypingFinisherDisplayer : MonoBehaviour
    {
        [SerializeField] private TextTyper[] _textTypersToListen;
        [SerializeField] private bool _showWhenOneTextTyperHasFullyTyped = true;
        
        private TextTyper _textTyper;
        private readonly CompositeDisposable _typerSubscriptions = new CompositeDisposable();

        private TutorialManager TutoManager => TutorialManager.Instance;
        
        private void Awake()
        {
            TutoManager.OnFinisherDisplayerRequired.Where(tutorial => tutorial != null).Select(_ => _).Subscribe(ShowFinisher).AddTo(gameObject);
            TutoManager.OnFinisherDisplayerDestroyed.Where(tutorial => tutorial != null).Select(_ => _).Subscribe(DestroyFinisher).AddTo(gameObject);
            _typerSubscriptions.AddTo(gameObject);
        
            // This resolves to the single-parameter overload, which here only calls
            // DestroyFinisher for each non-null typer; that does nothing while _textTyper is null.
            ShowFinisher(false);
        }

        private void ShowFinisher(bool show)
        {
            // Clearing first drops the previous handlers, so repeated calls with true don't stack
            // them.
            if (show) _typerSubscriptions.Clear();
            foreach (TextTyper typer in _textTypersToListen)
            {
                if (typer == null) continue;
            
                if (show)
                {
                    // Each call with true replaces the previous subscriptions; they live until the next
                    // such call or until the GameObject is destroyed.
                    typer.OnFullTextTyped.Subscribe(_ => ShowFinisher(_showWhenOneTextTyperHasFullyTyped || !show))
                        .AddTo(_typerSubscriptions);
                }
                else
                {
                    DestroyFinisher();
                }
            }
        }

        protected void ShowFinisher(bool show = true, bool immediately = false)
        {
            // A show request returns early while a typer is held; a hide request stops its typing
            // and destroys its GameObject.
            if (show && _textTyper != null) return;

            if (!show)
            {
                _textTyper.StopText();
                Destroy(_textTyper.gameObject);
            }
        }

        protected void DestroyFinisher(bool immediately = false)
        {
            if (_textTyper != null) ShowFinisher(false, immediately);
        }
    }
}
