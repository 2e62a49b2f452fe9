/*
 * Plays the UIParticle effect, tinted with the message's particle colour, for each non-null
 * message that asks for particles.
 */
using Coffee.UIExtensions;
using UniRx;
using UnityEngine;

namespace MicroMessages.Views
{
    [RequireComponent(typeof(UIParticle))]
    public class MicroMessageParticleView : MonoBehaviour
    {
        private UIParticle _particle;
        
        private void Awake()
        {
            _particle = GetComponent<UIParticle>();
        }

        private void Start()
        {
            var container = GetComponentInParent<MicroMessageModelDataContainer>();
            container.Property
                .Where(message => message != null && message.ShowParticle)
                .Subscribe(microMessage =>
                {
                    // Only the first particle system is tinted. MainModule is a struct that writes
                    // through to its system, so setting startColor on the local copy takes effect.
                    var main = _particle.particles[0].main;
                    main.startColor = microMessage.ParticleColor;
                    _particle.Play();
                })
                .AddTo(gameObject);
        }
    }
}
