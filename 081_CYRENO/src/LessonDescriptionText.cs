/*
 * Shows the description of the lesson in the parent LessonReactiveDataContainer. The subscription
 * exists only while the component is enabled; the SerialDisposable replaces it on each enable and
 * is itself disposed with the GameObject.
 */
using System;
using Localization;
using TextTools;
using Tools.Interfaces;
using UniRx;

public class LessonDescriptionText : BasicText
{
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private LessonReactiveDataContainer _data;

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);

        _data = GetComponentInParent<LessonReactiveDataContainer>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data
            .Property
            .Subscribe(RefreshView);
    }

    private void RefreshView(LessonData lesson)
    {
        if (lesson == null)
        {
            SetText("");
            return;
        }

        if (lesson is IDescription description)
        {
            SetText(description.Description);
            return;
        }

        // A lesson without IDescription clears the text instead of keeping the previous lesson's
        // description.
        SetText("");
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
