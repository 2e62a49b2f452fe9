/*
 * Turns one object on or off depending on whether a chosen skin is unlocked in the saved data. It
 * reads the state on Awake and, if enabled, reacts when that skin is unlocked later.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    /// <summary>
    /// Shows or hides an object depending on whether the skin is unlocked
    /// </summary>
    internal sealed class ObjectSpawnerRelativeToSkinUnlock : MonoBehaviour
    {
        /// <summary>
        /// When false, only the state read on Awake applies.
        /// </summary>
        [SerializeField] private bool _listenToSkinUnlock = true;
        [SerializeField] private GameObject _objectToSpawn = default;
        [SerializeField, Tooltip("If no objective was completed.")] private bool _defaultShowStatus = default;
        [SerializeField, Tooltip("By priority order.")] private SkinElementData _skinElement = default;
        [SerializeField] private SkinsUnlockedSavedDataHolder _savedData = default;
        
        private void Awake()
        {
            if (_listenToSkinUnlock)
            {
                // Only unlock events for this exact skin element pass. AddTo ends the subscription
                // when this object is destroyed.
                _savedData.OnSkinElementUnlocked
                    .Where(e => e == _skinElement)
                    .Subscribe(_ => RefreshView(true))
                    .AddTo(gameObject);
            }

            RefreshView(_savedData.IsUnlocked(_skinElement));
        }

        private void RefreshView(bool isUnlocked)
        {
            // The flag sets what shows while the skin is locked, and unlocking flips it. Example:
            // with _defaultShowStatus true, the object shows while locked and hides after unlock.
            var visible = isUnlocked ? !_defaultShowStatus : _defaultShowStatus;
            Show(visible);
        }

        private void Show(bool show)
        {
            _objectToSpawn.SetActive(show);
        }
    }
}
