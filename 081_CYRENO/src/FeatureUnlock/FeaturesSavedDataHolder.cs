using System;
using System.Collections.Generic;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace FeatureUnlock
{
    /// <summary>
    /// The keys of the features the player has opened.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Features")]
    public class FeaturesSavedDataHolder : JsonBasedSaveData<SerializableFeaturesSaveData>
    {
        private readonly List<string> _unlocked = new List<string>();
        private readonly Subject<FeatureData> _onFeatureUnlocked = new Subject<FeatureData>();

        /// <summary>
        /// Each feature opened for the first time.
        /// </summary>
        public IObservable<FeatureData> OnFeatureUnlocked => _onFeatureUnlocked;

        public bool IsFeatureUnlocked(FeatureData feature) => IsFeatureUnlocked(feature.Key);

        public bool IsFeatureUnlocked(string featureKey) => _unlocked.Contains(featureKey);

        /// <summary>
        /// A feature already open is left as is: no event, no save.
        /// </summary>
        public void UnlockFeature(FeatureData feature, bool save)
        {
            if (_unlocked.Contains(feature.Key))
                return;

            _unlocked.Add(feature.Key);
            _onFeatureUnlocked.OnNext(feature);
            if (save)
                Save();
        }

        public override void Load(SerializableFeaturesSaveData data)
        {
            _unlocked.Clear();
            if (data?.F != null)
                _unlocked.AddRange(data.F);
        }

        protected override SerializableFeaturesSaveData ToSerializableData()
        {
            return new SerializableFeaturesSaveData
            {
                F = _unlocked.ToArray()
            };
        }

        protected override void ClearContent()
        {
            _unlocked.Clear();
        }
    }

    [Serializable]
    public class SerializableFeaturesSaveData
    {
        public string[] F; // Unlocked feature keys
    }
}
