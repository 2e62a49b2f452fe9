/*
 * Creates a micro message from the blueprint, text, colour and sound set in the inspector each
 * time the processor on this object reports success.
 */
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace MicroMessages.Views
{
    [RequireComponent(typeof(IProcessor))]
    internal sealed class ProcessSuccessFeedbackView : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField] private MicroMessageBlueprint _blueprint;
        [SerializeField] private GameSound _sound;
        [SerializeField] private GameText _text;
        [SerializeField] private GameColor _color;

        #endregion


        private void Start()
        {
            var processor = GetComponent<IProcessor>();
            processor.SuccessEvent
                .Subscribe(_ => ShowFeedback())
                .AddTo(gameObject);
        }

        private void ShowFeedback()
        {
            // A new message is built for each success event, so rapid successes request several
            // messages. The fixed 1.5 is passed to Show after the text, colour and sound are set.
            MicroMessageManager.Instance.Create(_blueprint)
                .SetText((string)_text)
                .SetTextColor(_color.Color)
                .SetSound(_sound)
                .Show(1.5f);
        }
    }
}
