/*
 * Lesson-wide event hub held as a lazily created singleton. Each public method pushes a value onto
 * its own UniRx Subject and the matching observable relays it. Nothing is buffered, so only
 * subscribers present at the call receive it.
 */
using System;
using UniRx;

/// <summary>
/// What happens in the running lesson, for whoever listens: its intro screen, its exercises and its end.
/// </summary>
public class LessonsEvents
{
    private static LessonsEvents _instance;

    public static LessonsEvents Instance => _instance ?? (_instance = new LessonsEvents());

    /// <summary>
    /// Carries the completed flag passed to LessonFinished together with the lesson.
    /// </summary>
    private readonly Subject<(bool completed, LessonData lesson)> _onLessonFinished = new();
    public IObservable<(bool completed, LessonData lesson)> OnLessonFinished => _onLessonFinished;

    private readonly Subject<(LessonData lesson, Exercice exercice)> _onIntroScreenDisplayed = new();
    public IObservable<(LessonData lesson, Exercice exercice)> OnIntroScreenDisplayed => _onIntroScreenDisplayed;

    private readonly Subject<Unit> _onCurrentExerciceFinished = new();
    public IObservable<Unit> OnCurrentExerciceFinished => _onCurrentExerciceFinished;

    /// <summary>
    /// ExerciceFinished and ExerciceJustFinished feed separate subjects; subscribers to one never
    /// see calls to the other.
    /// </summary>
    private readonly Subject<Unit> _onCurrentExerciceJustFinished = new();
    public IObservable<Unit> OnCurrentExerciceJustFinished => _onCurrentExerciceJustFinished;

    private readonly Subject<Unit> _onExerciceStarted = new();
    public IObservable<Unit> OnExerciceStarted => _onExerciceStarted;

    public void LessonFinished(bool completed, LessonData lesson) => _onLessonFinished.OnNext((completed, lesson));

    public void IntroScreenDisplayed(LessonData lesson, Exercice exercice) => _onIntroScreenDisplayed.OnNext((lesson, exercice));

    public void ExerciceFinished() => _onCurrentExerciceFinished.OnNext(Unit.Default);

    public void ExerciceJustFinished() => _onCurrentExerciceJustFinished.OnNext(Unit.Default);

    public void StartExercice() => _onExerciceStarted.OnNext(Unit.Default);
}
