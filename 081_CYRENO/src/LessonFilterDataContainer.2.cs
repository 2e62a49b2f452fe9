/*
 * Wraps a LessonFilter in a reactive property and republishes the same instance after each search
 * change, so subscribers re-filter. HasAnyFilterActive follows the filter's IsActive after each
 * republish.
 */
using Tools;
using UniRx;

public class LessonFilterDataContainer : ReactivePropertyDataContainer<LessonFilter>, IActiveFilter
{
    private readonly ReactiveProperty<bool> _isActive = new ReactiveProperty<bool>();
    public IReadOnlyReactiveProperty<bool> HasAnyFilterActive => _isActive;

    public void Search(string content)
    {
        // Compared against the stored lowercased text, so repeating a lowercase search does
        // nothing.
        if (Value.Search == content)
            return;

        Value.SetSearch(content);
        ApplyCurrentFilter();
    }

    public void ApplyCurrentFilter()
    {
        SetValue(Value, true);
        _isActive.Value = Value != null && Value.IsActive;
    }
}
