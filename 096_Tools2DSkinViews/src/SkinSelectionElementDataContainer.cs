/*
 * Represents one body-part row in the skin editor. Its category comes from its sibling index, and
 * its skin part is the saved skin's first part in that category. It re-reads that part after saved
 * skin changes, coalesced to once per frame. Skin and colour changes from the editor go through it
 * to the saved skin data.
 */
using System.Collections.Generic;
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinSelectionElementDataContainer : MonoBehaviour
    {
        [SerializeField] 
        private SkinSavedDataHolder _skinSavedData;
        
        [SerializeField] 
        private AvailableSkinsRuntimeData _availableSkinData;
        
        [SerializeField] 
        private BodyElementsCategories _bodyElementCategories;

        private readonly ReactiveProperty<CharacterSkinPart> _skinPart = new ReactiveProperty<CharacterSkinPart>();
        public GameText CategoryName => Category.GetName();
        

        private List<SkinElementData> Choices => _availableSkinData.GetAvailableSkins(Category);

        /// <summary>
        /// Zero when the category has no list of available skins.
        /// </summary>
        public int NChoices => Choices?.Count ?? 0;

        public IReadOnlyReactiveProperty<CharacterSkinPart> SkinPart => _skinPart;

        /// <summary>
        /// The row's position among its siblings picks the category: the first child maps to index
        /// 0.
        /// </summary>
        public BodyElementsCategory Category => _bodyElementCategories.Get(transform.GetSiblingIndex());

        private void Start()
        {
            Init();
            // Changes within one frame collapse into a single Init at the end of that frame.
            _skinSavedData.Skin.OnCharacterSkinChanged.ThrottleFrame(0, FrameCountType.EndOfFrame).Subscribe(_ => { Init(); }).AddTo(gameObject);
        }

        private void Init()
        {
            // Setting the property notifies every view bound to SkinPart, such as colour images
            // and the selection container.
            _skinPart.Value = _skinSavedData.Skin.GetFirstSkinPart(Category);
        }

        public void ChangeSkin(SkinElementData skinElementData)
        {
            _skinSavedData.ChangeSkin(Category, skinElementData, false);
        }

        public void ChangeSkinElementColor(Color color)
        {
            _skinPart.Value.SetColor(color);
            // The part is changed in place, so the saved data is marked dirty to record the
            // change.
            _skinSavedData.MarkAsDirty();
        }
    }
}
