/*
 * Base for one lesson exercise. It holds the topic, the skip flag, a finished flag and a stream
 * that fires on notified finishes. Subclasses supply the description key, preparation and
 * auto-finish behavior.
 */
using UniRx;
using Tools;

public abstract class Exercice
{
    bool _isFinished;

    protected readonly Subject<Unit> _isFinishedSubjet = new Subject<Unit>();

    public readonly ILessonTopic Topic;
    public readonly bool IsSkipable;
    
    public Exercice(ILessonTopic topic, bool isSkipable)
    {
        Topic = topic;
        IsSkipable = isSkipable;
    }

    public bool IsFinished()
    {
        return _isFinished;
    }

    /// <summary>
    /// Passing false marks the exercise finished without firing IsFinishedObservable, as
    /// ExerciceSequence.FinishNFirst does.
    /// </summary>
    public void Finish(bool notify = true)
    {
        _isFinished = true;
        if (notify)
        {
            _isFinishedSubjet.OnNext(Unit.Default);
        }
    }

    protected abstract string DescriptionKey { get; }

    public abstract void Prepare();
    public abstract void AutoFinish();

    public virtual string GetDescription(GameTextDictionaryVariable dictionary)
    {
        if (string.IsNullOrEmpty(DescriptionKey))
        {
            return null;
        }

        return dictionary.GetText(DescriptionKey).GetText();
    }

    public System.IObservable<Unit> IsFinishedObservable => _isFinishedSubjet;
}
