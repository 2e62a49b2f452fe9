/*
 * Fills a pooled list with one item for each skin of the category selected in the parent
 * container. The list is rebuilt each time a non-null element is selected.
 */
using System.Collections.Generic;
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class SkinElementItemsInstancier : MonoBehaviour
    {
        [SerializeField] 
        private AvailableSkinsRuntimeData _availableSkins;
        
        private SkinSelectionDataContainer _skinSelectionData;
        private PrefabBasedPoolHandler _pool;

        private void Awake()
        {
            _pool = GetComponent<PrefabBasedPoolHandler>();
            _skinSelectionData = GetComponentInParent<SkinSelectionDataContainer>();
        }

        private void Start()
        {
            _skinSelectionData.CurrentElement.Where(e => e != null).Subscribe(Refresh).AddTo(gameObject);
        }

        private void Refresh(SkinSelectionElementDataContainer selectedElement)
        {
            if (selectedElement == null)
            {
                return;
            }

            List<SkinElementData> skinElementData = _availableSkins.GetAllSkins(selectedElement.Category);
            int count = skinElementData.Count;
            // All active items go back to the pool first, so the list shows only the new
            // category's skins.
            _pool.ReleaseActiveElements();
            // Items are requested from last to first: with skins a, b and c the pool hands out
            // items for c, then b, then a.
            for (int i = count - 1; i >= 0; i--) 
            {
                _pool.Get().GetComponent<SkinElementDataContainer>().SetValue(skinElementData[i]);
            }
        }
    }
}
