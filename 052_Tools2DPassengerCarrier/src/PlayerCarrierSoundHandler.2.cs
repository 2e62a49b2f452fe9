/*
 * Plays a sound when the player boards or leaves the carrier found on this object or a parent,
 * ignoring all other passengers.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [RequireComponent(typeof(AudioSource))]
    public class PlayerCarrierSoundHandler : MonoBehaviour
    {
        [SerializeField]
        private GameSound _embarkSound;

        private AudioSource _source;

        private void Awake()
        {
            _source = GetComponent<AudioSource>();

            var carrier = GetComponentInParent<PassengerCarrier>();

            // Boarding and leaving both play the same _embarkSound.
            carrier.Passengers.ObserveAdd().Subscribe(p => PlaySoundIfNeeded(p.Value)).AddTo(gameObject);
            carrier.Passengers.ObserveRemove().Subscribe(p => PlaySoundIfNeeded(p.Value)).AddTo(gameObject);
        }

        private void PlaySoundIfNeeded(IPassenger passenger)
        {
            if(!passenger.IsPlayer){return;}
            _source.PlayGameSound(_embarkSound, true);
        }
    }
}
