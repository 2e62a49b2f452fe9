/*
 * Plays the particle system while the parent container reports movement and stops it otherwise.
 * The initial Stop keeps it idle until the first moving signal.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.Direction
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleStarterIfMoving : MonoBehaviour
    {
        private void Start()
        {
            var ps = GetComponent<ParticleSystem>();

            ps.Stop();

            GetComponentInParent<DirectionDataContainer>().IsMoving.Subscribe(isMoving =>
            {
                if (isMoving)
                    ps.Play();
                else
                    ps.Stop();
            }).AddTo(gameObject);
        }
    }
}
