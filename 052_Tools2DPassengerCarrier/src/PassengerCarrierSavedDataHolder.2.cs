/*
 * Stores the key of the carrier the player currently rides as a saved asset. It exposes the key as
 * a reactive property and writes it through the JSON save base class whenever it is set.
 */
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [CreateAssetMenu(menuName = "Scriptables/Save/Passenger Carrier")]
    public class PassengerCarrierSavedDataHolder : JsonBasedSaveData<SerializablePassengerCarrierSavedData>
    {

        private readonly ReactiveProperty<string> _carrierKey = new ReactiveProperty<string>();
        public IReadOnlyReactiveProperty<string> CarrierKeyProperty => _carrierKey;
        public string CarrierKey => _carrierKey.Value;

        /// <summary>
        /// Saves even when the value is unchanged, although the reactive property only notifies
        /// subscribers on an actual change.
        /// </summary>
        public void SetCarrier(string carrier)
        {
            _carrierKey.Value = carrier;
            Save();
        }

        public void Clear()
        {
            // Clear stores an empty string and saves, whereas ClearContent sets null without
            // saving.
            SetCarrier("");
        }

        public override void Load(SerializablePassengerCarrierSavedData data)
        {
            _carrierKey.Value = data.C;
        }

        protected override SerializablePassengerCarrierSavedData ToSerializableData()
        {
            // The key is persisted in field C and read back from it in Load.
            return new SerializablePassengerCarrierSavedData(){C = _carrierKey.Value};
        }

        protected override void ClearContent()
        {
            _carrierKey.Value = null;
        }
    }

    [System.Serializable]
    public class SerializablePassengerCarrierSavedData
    {
        public string C;
    }
}
