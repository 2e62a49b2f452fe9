/*
 * Saved asset that holds the key of the carrier the player rides, exposes it as a reactive
 * property and writes it to JSON as field C. SetCarrier saves on every call and Clear stores an
 * empty string, whereas ClearContent resets the key to null without saving.
 */
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [CreateAssetMenu(menuName = "Scriptables/Save/Passenger Carrier")]
    public class PassengerCarrierSavedDataHolder : JsonBasedSaveData<SerializablePassengerCarrierSavedData>
    {
        readonly ReactiveProperty<string> _carrierKey = new ReactiveProperty<string>();

        public IReadOnlyReactiveProperty<string> CarrierKeyProperty => _carrierKey;
        public string CarrierKey => _carrierKey.Value;

        public void SetCarrier(string carrier)
        {
            _carrierKey.Value = carrier;
            Save();
        }

        public void Clear()
        {
            SetCarrier("");
        }

        /// <summary>
        /// Loading only sets the property, so observers of CarrierKeyProperty see the loaded key
        /// and no save is triggered.
        /// </summary>
        public override void Load(SerializablePassengerCarrierSavedData data)
        {
            _carrierKey.Value = data.C;
        }

        protected override SerializablePassengerCarrierSavedData ToSerializableData()
        {
            return new SerializablePassengerCarrierSavedData()
            {
                C = _carrierKey.Value
            };
        }

        protected override void ClearContent()
        {
            _carrierKey.Value = null;
        }
    }
}
