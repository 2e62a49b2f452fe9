/*
 * Shows either the start button or its locked counterpart, depending on whether the kana pool
 * holds any entries.
 */
using NinjaKana;
using UnityEngine;
using UniRx;

namespace NinjaKana.Views
{
    public class NinjaKanaStartButtonSwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject _startButton;
        [SerializeField] private GameObject _lockedStartButton;
        [SerializeField] private NinjaKanaPool _kanaPool;

        private void Start()
        {
            // A null pool is treated as empty, so the locked button shows.
            _kanaPool.Property.Select(p => p == null ? 0 : p.Length).Subscribe(OnKanaPoolChanged).AddTo(gameObject);
        }

        private void OnKanaPoolChanged(int n)
        {
            // Both objects are set from the same count, so exactly one of them is active.
            _startButton.SetActive(n > 0);
            _lockedStartButton.SetActive(n <= 0);
        }
    }
}
