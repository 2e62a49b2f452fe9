/*
 * Ends the game through the minigame events when any collider with the configured kana tag enters
 * this trigger.
 */
using Minigames;
using Tools;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaKanaLimitArea : MonoBehaviour
    {
        [TagSelector]
        [SerializeField] private string _kanaTag;
        [SerializeField] private MinigameEvents _events;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag == _kanaTag)
            {
                _events.GameOver();
            }
        }
    }
}
