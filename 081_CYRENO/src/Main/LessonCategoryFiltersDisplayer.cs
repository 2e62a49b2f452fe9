/*
 * Shows only the category filter toggles whose category appears in the categories published by the
 * closest parent LessonExistingFiltersDataContainer, and updates them each time that list changes
 * while this object is enabled.
 */
namespace Main
{
    using System.Linq;
    using UniRx;
    using UnityEngine;

    public class LessonCategoryFiltersDisplayer : MonoBehaviour
    {
        [SerializeField] private LessonCategoryFilterToggle[] _toggles;
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // The parent container is looked up on every enable, and null arrays are ignored,
            // which leaves the toggles as they were.
            _disposable.Disposable = GetComponentInParent<LessonExistingFiltersDataContainer>()
                                         .ExistingCategories
                                         .Where(c => c != null)
                                         .Subscribe(OnCategoriesChanged);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void OnCategoriesChanged(LessonCategory[] categories)
        {
            foreach (var toggle in _toggles)
            {
                // A toggle whose category is missing from the array is deactivated, not destroyed.
                toggle.gameObject.SetActive(categories.Contains(toggle.Category));
            }
        }
    }
}
