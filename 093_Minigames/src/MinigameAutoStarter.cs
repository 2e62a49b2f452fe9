/*
 * Starts the minigame one frame after Start, so components' Start methods in the loaded scene have
 * run first.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class MinigameAutoStarter : MonoBehaviour
    {
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            UniRx.Observable.TimerFrame(1)
                .Subscribe(_ => _events.StartGame());
        }
    }
}
