/*
 * Ends the minigame when a collider carrying the configured kana tag enters this 2D trigger.
 */
using Minigames;
using Tools;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaKanaLimitArea : MonoBehaviour
    {
        [TagSelector]
        [SerializeField]
        private string _kanaTag;

        [SerializeField]
        private MinigameEvents _events;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Exact tag match; colliders with any other tag are ignored.
            if (collision.tag == _kanaTag)
            {
                //Then game over
                _events.GameOver();
            }
        }
    }
}
