/*
 * Vanishing spawner that fills each spawned object's ReactiveStringDataContainer with a string
 * from the IStringSelector on the same GameObject.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Tools
{
    [RequireComponent(typeof(IStringSelector))]
    internal sealed class StringVanishingInstantier : PrefabVanishingInstantier
    {
        private IStringSelector _selector;

        protected override void Awake()
        {
            base.Awake();
            // Runs after base.Awake, so the pool is resolved before the selector.
            _selector = GetComponent<IStringSelector>();
        }

        protected override void OnPrefabInstantiated(GameObject obj)
        {
            base.OnPrefabInstantiated(obj);
            
            var str = _selector.SelectString();
            // Every pooled prefab needs a ReactiveStringDataContainer, otherwise the SetValue call
            // below throws.
            var stringContainer = obj.GetComponent<ReactiveStringDataContainer>();
            stringContainer.SetValue(str);
        }
    }
}
