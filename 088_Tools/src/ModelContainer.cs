using UniRx;
using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Container to be placed in a specific GameObject holding a model.
    /// A model is a class containing data for a specific view / MonoBehaviour.
    /// Complement the DataContainer in case the data is not straightforward from a specific reactive variable.
    ///
    /// WARNING: The objects calling the GetClosestModel() methods must not be higher in the hierarchy than the model container.
    /// The model container must be higher in the hierarchy.
    /// e.g. : At /Bullet prefab, we place a BulletsDetectorZone (model), and its SpawnAppearance which subscribes to GetClosestModel().
    /// </summary>
    public class ModelContainer : MonoBehaviour // don't set this object inactive : you don't want ui bindings to be disposed !
    {
        private readonly ReactiveProperty<object> _modelProperty = new ReactiveProperty<object>();
        public IReadOnlyReactiveProperty<object> ModelProperty => _modelProperty;
        
        /// <summary>
        /// forceNotify emits even when value equals the current one, which a plain assignment would
        /// not.
        /// </summary>
        public void SetValue(object value, bool forceNotify = false) {
            if (forceNotify) {
                _modelProperty.SetValueAndForceNotify(value);
                return;
            }
            _modelProperty.Value = value;
        }

        public T GetValue<T>()
        {
            // Returns default(T) when the stored model does not cast to T.
            if (_modelProperty.Value.TryCast<T>(out var value))
            {
                return value;
            }

            return default;
        }
    }

    /// <summary>
    /// Helper for ModelContainer. Usage of these methods in the OnEnable() methods of other views in order to connect to the nearest
    /// model container. To be placed before (not necessary at the beginning, but if multiple model containers are on the same
    /// object it allows having 2 types of model containers on a same object).
    /// </summary>
    public static class ModelContainerExtensions
    {
        public static IReadOnlyReactiveProperty<T> ListenClosestModel<T>(this MonoBehaviour monoBehaviour) {
            var container = monoBehaviour.GetComponentInParent<ModelContainer>();
            // Each call builds a new property with its own subscription, and the caller owns its
            // disposal.
            return container.ModelProperty.Select(model => model.TryCast<T>(out var value) ? value : default).ToReactiveProperty();
        }
        
        public static T GetModel<T>(this MonoBehaviour monoBehaviour) {
            var container = monoBehaviour.GetComponentInParent<ModelContainer>();
            // This is a one-time read: later model changes are not seen.
            return container.ModelProperty.Value.TryCast<T>(out var value) ? value : default;
        }

        public static IReadOnlyReactiveProperty<object> ListenClosestModel(this MonoBehaviour monoBehaviour) {
            var container = monoBehaviour.GetComponentInParent<ModelContainer>();
            return container.ModelProperty;
        }
    }
}
