namespace Main
{
    using System;
    using UITools;
    using UniRx;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Toggle for one lesson category in the filter found in a parent object.
    /// </summary>
    public class LessonCategoryFilterToggle : BasicToggle, IPointerClickHandler, ILessonCategory, IHasLessonCategory
    {
        [SerializeField] private LessonCategory _category;

        private LessonFilterDataContainer _filterData;
        public LessonCategory Category => _category;

        protected override void Awake()
        {
            _filterData = GetComponentInParent<LessonFilterDataContainer>();
            base.Awake();
        }

        private void OnEnable()
        {
            // Syncs with the current filter each time the toggle is shown.
            bool isOn = _filterData.Value.Categories.Contains(_category);
            SetIsOnSafe(isOn);
        }

        /// <summary>
        /// Changes only the filter's data; the filter is applied on click.
        /// </summary>
        protected override void OnValueChanged(bool isEnabled)
        {
            if (isEnabled) _filterData.Value.AddCategory(_category);
            else _filterData.Value.RemoveCategory(_category);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // big hack : we apply filter after toggle is turned off/on, if not
            // the toggle would be automatically hidden and would "cancel" pointer event
            // so touch would be propagated to element behind the toggle, so
            // we do this trick, ugly but works !!! ^^'
            Observable.TimerFrame(1).Subscribe(_ => { _filterData.ApplyCurrentFilter(); });
        }

        public bool HasCategory(LessonCategory category)
        {
            return _category == category;
        }
    }
}
