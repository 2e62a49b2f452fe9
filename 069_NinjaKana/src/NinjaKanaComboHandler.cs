/*
 * Raises the shared combo value after every configured number of successes. A failure resets the
 * combo but not the running count. Both are reset when the game returns to NotStarted.
 */
using Minigames;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    public class NinjaKanaComboHandler : MonoBehaviour
    {
        [SerializeField] private GameComboVariable _combo;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private NinjaKanaConfig _config;
        
        private int _currentComboCountBeforeIncrease;
        
        private void Start()
        {
            _events.GameStateProperty
                .Where(state => state == GameState.NotStarted)
                .Subscribe(_ => Init())
                .AddTo(gameObject);
            
            // Only the combo is reset here. Successes already counted toward the next increase are
            // kept.
            _events.OnFail
                .Subscribe(_ => _combo.Reset())
                .AddTo(gameObject);
            
            _events.OnSuccess
                .Subscribe(_ => OnSuccess())
                .AddTo(gameObject);
        }

        private void OnSuccess()
        {
            _currentComboCountBeforeIncrease++;
            
            // With a threshold of 3, the combo rises on the 3rd, 6th, 9th success and so on. A
            // threshold of 0 or 1 makes every success raise it.
            if (_currentComboCountBeforeIncrease >= _config.ConsecutiveAnswersForComboIncrease)
            {
                _combo.Increment();
                
                _currentComboCountBeforeIncrease = 0;
            }
        }

        private void Init()
        {
            _combo.Reset();
            _currentComboCountBeforeIncrease = 0;
        }
    }
}
