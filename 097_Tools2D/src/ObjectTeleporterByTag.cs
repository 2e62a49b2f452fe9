/*
 * Moves any object carrying the configured tag that enters this 2D trigger to a destination,
 * deactivates it, and reactivates it after a random delay run on a UniRx timer.
 */
using System;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools2D
{
    public class ObjectTeleporterByTag : MonoBehaviour, ITeleporter
    {
        [SerializeField]
        private Transform _destination;
        [TagSelector]
        [SerializeField]
        private string _tag;
        [SerializeField]
        private float _teleportationDurationMin;
        [SerializeField]
        private float _teleportationDurationMax;

        public bool CanBeTeleported(GameObject target)
        {
            return target.CompareTag(_tag);
        }

        public void Teleport(GameObject target)
        {
            if (!CanBeTeleported(target))
                return;

            // The move happens before deactivation, so the object reappears already at the
            // destination.
            target.transform.position = _destination.position;
            target.SetActive(false);
            // AddTo ties the timer to this teleporter's GameObject; if that is destroyed first,
            // the subscription is disposed and the target stays inactive.
            Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(_teleportationDurationMin, _teleportationDurationMax)))
                .Subscribe(_ =>
                {
                    target.SetActive(true);
                }).AddTo(gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Teleport(collision.gameObject);
        }
    }

}
