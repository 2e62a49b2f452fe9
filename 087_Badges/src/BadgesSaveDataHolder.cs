/*
 * Saves and restores the values of a fixed list of editable badges as key/value pairs. Load writes
 * stored values into the badges, then subscribes to all their properties so later changes call
 * Save, which serializes the snapshot from ToSerializableData.
 */
using System;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Badges
{
    [CreateAssetMenu(menuName = "Scriptables/Badges/Save Data")]
    public sealed class BadgesSaveDataHolder : JsonBasedSaveData<BadgesSavedDataSerializable>
    {
        [SerializeField] private BadgeWithEditableValueData[] _badges;

        private readonly SerialDisposable _disposable = new();

        public override void Load(BadgesSavedDataSerializable data)
        {
            // On this early return the badges keep their current values and no auto-save
            // subscription is created.
            if (data == null || data.B.IsNullOrEmpty()) return;
            foreach (var badge in _badges)
            {
                // Only the first entry with a matching key is used, and a badge with no entry is
                // reset to 0.
                var savedValue = data.B.FirstOrDefault(b => b.K == badge.Key);
                if (savedValue != null)
                {
                    badge.SetValue(savedValue.V);
                }
                else
                {
                    badge.SetValue(0);
                }
            }

            // UniRx reactive properties emit their current value on subscribe, so CombineLatest
            // fires once at once; Skip(1) drops it so loading does not save. Reassigning the
            // SerialDisposable disposes any earlier subscription.
            _disposable.Disposable = _badges.Select(b => b.Property)
                .CombineLatest()
                .Skip(1)
                .Do(_ => Debug.Log("Save badge data"))
                .Subscribe(_ => Save());
        }

        private void OnDestroy()
        {
            _disposable.Disposable?.Dispose();
        }

        protected override BadgesSavedDataSerializable ToSerializableData()
        {
            return new BadgesSavedDataSerializable
            {
                B = _badges.Select(b => new BadgeSavedDataSerializable
                {
                    K = b.Key,
                    V = b.Property.Value
                }).ToArray()
            };
        }

        protected override void ClearContent()
        {
            foreach (var badge in _badges)
            {
                badge.SetValue(0);
            }
        }
    }

    [Serializable]
    public class BadgesSavedDataSerializable
    {
        public BadgeSavedDataSerializable[] B;
    }

    [Serializable]
    public class BadgeSavedDataSerializable
    {
        public string K;
        public int V;
    }
}
