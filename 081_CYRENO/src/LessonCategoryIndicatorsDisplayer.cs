/*
 * Fills a fixed set of indicator images with category color materials for the lesson held by the
 * parent LessonReactiveDataContainer. It refreshes on each change while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class LessonCategoryIndicatorsDisplayer : MonoBehaviour
{
    [SerializeField]
    private Image[] _indicators;
    [SerializeField]
    private LessonCategoryDataLibrary _library;

    private LessonReactiveDataContainer _data;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _data = GetComponentInParent<LessonReactiveDataContainer>();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data.Property.Subscribe(OnLessonChanged);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void OnLessonChanged(LessonData lesson)
    {
        // A null lesson hides every indicator.
        if (lesson == null)
        {
            foreach (var img in _indicators)
            {
                img.gameObject.SetActive(false);
            }
            
            return;
        }

        var categories = lesson.GetCategories();
        int toShow = categories.Count;

        // Indicator i shows category i. Surplus indicators are hidden, and categories beyond the
        // array length are not shown. For example, 3 categories on 5 indicators shows the first 3
        // and hides the other 2.
        for (int i = 0; i < _indicators.Length; i++)
        {
            if (i < toShow)
            {
                _indicators[i].gameObject.SetActive(true);
                _indicators[i].material = _library.GetColorMaterial(categories[i]);
            }
            else
            {
                _indicators[i].gameObject.SetActive(false);
            }
        }
    }
}
