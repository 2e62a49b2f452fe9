/*
 * Saves the counts of a configured set of editable badges as key/value pairs through the JSON save
 * base. Load pushes the saved counts into the badges, using zero where no entry exists. It then
 * subscribes to all their counts so that any later change calls Save. ToSerializableData reads the
 * current values back out, and ClearContent sets every badge to zero.
 */
using System;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace Badges
{
    [CreateAssetMenu(menuName = "Scriptables/Badges/Save Data")]
    public sealed class BadgesSaveDataHolder : JsonBasedSaveData<BadgesSavedDataSerializable>
    {
        [SerializeField]
        private BadgeWithEditableValueData[] _badges;
        private readonly SerialDisposable _disposable = new();

        public override void Load(BadgesSavedDataSerializable data)
        {
            // Missing or empty data returns before subscribing, so in that case no automatic
            // saving is set up.
            if (data == null || data.B.IsNullOrEmpty())
            { 
                return;
            }
            
            foreach (var badge in _badges)
            {
                // This is a linear search per badge; if the saved data holds duplicate keys, the
                // first match wins.
                var badgeSaveData = data.B.FirstOrDefault(b => b.K == badge.Key);
                if (badgeSaveData != null)
                {
                    badge.SetValue(badgeSaveData.V);
                }
                else
                {
                    badge.SetValue(0);
                }
            }

            // Assigning to the SerialDisposable disposes any subscription left from an earlier
            // Load. Skip(1) drops the emission made on subscribing, so only real changes trigger a
            // save.
            _disposable.Disposable = _badges
            .Select(b => b.Property)
            .CombineLatest()
            .Skip(1)
            .Do(_ =>
            {
                Debug.Log("Save badge data");
            })
            .Subscribe(_ =>
            {
                Save();
            });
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
            foreach(var badge in _badges)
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
