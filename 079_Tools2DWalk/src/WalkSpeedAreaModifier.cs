/*
 * Slows or speeds a WalkManager while its collider is inside this trigger area, and resets the
 * factor on exit.
 */
using UnityEngine;

namespace Tools2D.Walk
{
    public class WalkSpeedAreaModifier : MonoBehaviour
    {
        [SerializeField] private float _speedModifier = 0.5f;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.TryGetComponent(out WalkManager walkManager))
            {
                walkManager.SetEnvironmentSpeedFactor(_speedModifier);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.TryGetComponent(out WalkManager walkManager))
            {
                // Factors don't stack: the last area entered sets the factor, and any exit
                // restores it to 1.
                walkManager.ResetEnvironmentSpeedFactor();
            }
        }
    }
}
