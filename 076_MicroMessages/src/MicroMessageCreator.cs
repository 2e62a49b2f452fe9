/*
 * Scene trigger that, when fired, optionally empties the pending message queue and then builds and
 * shows one micro message from inspector settings. Image and sound are applied only when their
 * optional fields are enabled; particle, secondary sound and mouse position keep the model
 * defaults.
 */
using Tools;
using UnityEngine;

namespace MicroMessages
{
    public class MicroMessageCreator : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private MicroMessageBlueprint _microMessage;
        
        [SerializeField]
        private GameText _text;
        
        [SerializeField]
        private Color _color;
        
        [SerializeField]
        private Optional<GameSound> _sound;
        
        [SerializeField]
        private Optional<Sprite> _image;

        [SerializeField]
        private float _fontSizeMultiplier = 1f;

        [SerializeField]
        private float _showDurationSec = 1.5f;

        [SerializeField]
        private bool _clearStackBeforeShow = true;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger( GameObject source )
        {
            CreateMessage();
        }

        private void CreateMessage()
        {
            // Clearing first drops queued messages so this one does not wait behind them; the
            // message currently on screen is not closed by this call.
            if( _clearStackBeforeShow )
                MonoSingleton<MicroMessageManager>.Instance.ClearQueue();
            
            MicroMessageBuilder microMessage = MonoSingleton<MicroMessageManager>.Instance.Create( _microMessage )
				.SetText((string)_text)
				.SetTextColor(_color)
				.SetFontSizeMultiplier(_fontSizeMultiplier);
				
			if( _image.Enabled )
				microMessage = microMessage.SetImage( _image.Value );
				
			if( _sound.Enabled )
				microMessage = microMessage.SetSound( _sound.Value );

			microMessage.Show(_showDurationSec);
        }
    }
}
