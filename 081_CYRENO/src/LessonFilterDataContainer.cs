/*
 * Holds the shared LessonFilter and pushes it to subscribers again whenever its search changes or
 * ApplyCurrentFilter is called. It also tracks whether any tag, category or prefecture criteria
 * are set.
 */
using Tools;
using UniRx;

    public class LessonFilterDataContainer : ReactivePropertyDataContainer<LessonFilter>, IActiveFilter
    {
        private readonly ReactiveProperty<bool> _isActive = new ReactiveProperty<bool>(false);
        public IReadOnlyReactiveProperty<bool> HasAnyFilterActive => _isActive;

        public void Search(string content)
        {
            if(Value.Search == content) return;
            Value.SetSearch(content);
            ApplyCurrentFilter();
        }

        public void ApplyCurrentFilter()
        {
            // The filter is changed in place, so the same instance is set again with true to push
            // it to subscribers.
            base.SetValue(Value, true);
            _isActive.Value = Value != null && Value.IsActive; 
        }
        
    }
