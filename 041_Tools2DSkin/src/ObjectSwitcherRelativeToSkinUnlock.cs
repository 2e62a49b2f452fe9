/*
 * Shows one of two objects depending on whether a chosen skin is unlocked. It checks the saved
 * data on Awake and, if enabled, switches when that skin is unlocked later.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    /// <summary>
    /// Switches between two objects depending on whether the skin is unlocked
    /// </summary>
    internal sealed class ObjectSwitcherRelativeToSkinUnlock : MonoBehaviour
    {
        [SerializeField] private bool _listenToSkinUnlock = true;
        [SerializeField] private GameObject _beforeUnlock = default;
        [SerializeField] private GameObject _afterUnlock = default;
        [SerializeField, Tooltip("By priority order.")] private SkinElementData _skinElement = default;
        [SerializeField] private SkinsUnlockedSavedDataHolder _savedData = default;
        
        private void Awake()
        {
            if (_listenToSkinUnlock)
            {
                // Only unlocks of this exact skin element pass, and the subscription ends when
                // this object is destroyed.
                _savedData.OnSkinElementUnlocked
                    .Where(e => e == _skinElement)
                    .Subscribe(_ => RefreshView(true))
                    .AddTo(gameObject);
            }
            RefreshView(_savedData.IsUnlocked(_skinElement));
        }

        private void RefreshView(bool isUnlocked)
        {
            // The two objects always take opposite states, so exactly one reflects the unlock
            // status.
            _beforeUnlock.SetActive(!isUnlocked);
            _afterUnlock.SetActive(isUnlocked);
        }
    }
}
