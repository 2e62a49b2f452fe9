/*
 * Plays the embark sound whenever the player passenger is added to or removed from the parent
 * carrier; other passengers make no sound.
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
        GameSound _embarkSound;

        AudioSource _source;

        void Awake()
        {
            _source = GetComponent<AudioSource>();
            var carrier = GetComponentInParent<PassengerCarrier>();
            carrier.Passengers.ObserveAdd().Subscribe(p => PlaySoundIfNeeded(p.Value)).AddTo(gameObject);
            carrier.Passengers.ObserveRemove().Subscribe(p => PlaySoundIfNeeded(p.Value)).AddTo(gameObject);
        }

        private void PlaySoundIfNeeded(IPassenger passenger)
        {
            // Removal also plays _embarkSound, because both subscriptions call this method.
            if (passenger.IsPlayer)
            {
                _source.PlayGameSound(_embarkSound, true);
            }
        }
    }
}
