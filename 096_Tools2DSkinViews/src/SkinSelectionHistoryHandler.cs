/*
 * Keeps an undo history of clones of the saved character skin, up to 30 entries. Enabling clears
 * the history and records the current skin. It then records a snapshot after each burst of skin
 * changes, once 0.2 seconds pass without a new change. Rolling back restores the previous
 * snapshot, and HistoryCountProperty reports the size so views can react.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinSelectionHistoryHandler : MonoBehaviour
    {
        private const int LimitHistorySize = 30;
        private const float ThrottleSeconds = 0.2f;
        
        [SerializeField]
        private SkinSavedDataHolder _skinSavedData;
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
        private readonly LinkedList<CharacterSkin> _history = new LinkedList<CharacterSkin>();
        /// <summary>
        /// Mirrors the history size; RefreshHistoryCount runs after every change to the list.
        /// </summary>
        private readonly ReactiveProperty<int> _historyCountProperty = new ReactiveProperty<int>();

        public IReadOnlyReactiveProperty<int> HistoryCountProperty => _historyCountProperty;

        private void Awake()
        {
            _disposable.AddTo(gameObject);
        }

        private void ClearHistory()
        {
            _history.Clear();
            RefreshHistoryCount();
        }

        private void OnEnable()
        {
            ClearHistory();
            TakeSnapshot();
            // Throttle records one snapshot per burst: changes at 0.0 and 0.1 seconds yield a
            // single snapshot at about 0.3 seconds.
            _disposable.Disposable = _skinSavedData.OnSkinChanged().Throttle(TimeSpan.FromSeconds(ThrottleSeconds)).Subscribe(_ => { OnSkinChanged(); });
        }

        private void TakeSnapshot()
        {
            // The skin is cloned so later edits to the live skin do not alter stored entries.
            CharacterSkin clone = _skinSavedData.Skin.Clone();
            _history.AddLast(clone);
            // The oldest entry is dropped when a 31st is added, keeping at most 30.
            if (_history.Count > LimitHistorySize)
            {
                _history.RemoveFirst();
            }
            RefreshHistoryCount();
        }

        private void OnSkinChanged()
        {
            TakeSnapshot();
        }

        private void OnDisable()
        {
            ClearHistory();
            _disposable.Disposable?.Dispose();
        }

        /// <summary>
        /// Needs at least two entries, the current state and one before it; with one or none
        /// nothing happens.
        /// </summary>
        public void RollbackToPreviousState(bool save)
        {
            if (_history.Count <= 1)
            {
                return;
            }
            
            // Drops the current state, then takes and removes the previous one before applying it:
            // A, B, C becomes A, with B applied.
            _history.RemoveLast();
            CharacterSkin characterSkin = _history.Last.Value;
            _history.RemoveLast();
            _skinSavedData.SetSkin(characterSkin, save);
            
            RefreshHistoryCount();
        }

        private void RefreshHistoryCount()
        {
            _historyCountProperty.Value = _history.Count;
        }
    }
}
