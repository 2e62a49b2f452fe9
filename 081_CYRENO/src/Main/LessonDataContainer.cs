/*
 * Runs one lesson at a time as a state machine. InitLesson opens the screen and marks the lesson
 * started, SetExerciceSequence must then supply the exercises, and StartLesson either shows the
 * explanation page or moves to the first exercise. The finish of each exercise is observed twice:
 * at once to raise a just-finished event, and half a second later to raise a finished event and
 * advance, until FinishLesson closes the screen and reports completion. BackAction and
 * ContinueLesson move between pages across the sequence's distinct topics, and exercises resume
 * only at the most advanced topic.
 */
namespace Main
{
    using System;
    using System.Linq;
    using UIFlow;
    using UniRx;
    using UnityEngine;

    public class LessonDataContainer : MonoBehaviour, Japanese.IExceptionInKanaPronunciation
    {
        /// <summary>
        /// Gap between the immediate just-finished event and the delayed finished event that moves
        /// to the next exercise.
        /// </summary>
        private const float DelayInSecBeforePassingToNextMinigame = .5f;

        public LessonData LessonData { get; private set; }

        private UIScreen _lessonScreen;

        /// <summary>
        /// Changed only through ChangeState, which forces a notification even when the state
        /// repeats, so listeners react to every transition.
        /// </summary>
        private readonly ReactiveProperty<LessonState> _lessonState = new ReactiveProperty<LessonState>(LessonState.NotStarted);

        public IReadOnlyReactiveProperty<LessonState> CurrentLessonState
        {
            get { return _lessonState; }
        }

        private readonly ReactiveProperty<Exercice> _currentExercice = new ReactiveProperty<Exercice>();

        public IReadOnlyReactiveProperty<Exercice> CurrentExercice
        {
            get { return _currentExercice; }
        }

        private readonly ReactiveProperty<ExerciceSequence> _exerciceSequence = new ReactiveProperty<ExerciceSequence>();

        /// <summary>
        /// Distinct topics of the sequence in order of first appearance, rebuilt by
        /// SetExerciceSequence; BackAction and ContinueLesson move through them by index.
        /// </summary>
        private System.Collections.Generic.List<ILessonTopic> _lessonTopics;
        /// <summary>
        /// Topic of the most recently started exercise; ContinueLesson returns to exercise mode
        /// only when the displayed topic equals it.
        /// </summary>
        private ILessonTopic _mostAdvancedTopic;

        /// <summary>
        /// Holds both subscriptions to the current exercise's finish; StopListeningToEndOfExercice
        /// disposes it and replaces it with a new one.
        /// </summary>
        private CompositeDisposable _exerciceDisposable = new CompositeDisposable();

        public ExerciceSequence ExerciceSequence => _exerciceSequence.Value;
        public IReadOnlyReactiveProperty<ExerciceSequence> ExerciceSequenceProperty => _exerciceSequence;

        private readonly ReactiveProperty<ILessonTopic> _currentTopic = new ReactiveProperty<ILessonTopic>();

        public IReadOnlyReactiveProperty<ILessonTopic> CurrentTopic
        {
            get { return _currentTopic; }
        }

        /// <summary>
        /// Reads the sequence's count, so SetExerciceSequence has to be called before this is used.
        /// </summary>
        public bool HasNoExercice => ExerciceSequence.Count == 0;

        public void InitLesson(LessonData lesson, UIScreen screen)
        {
            if (_lessonState.Value == default(LessonState)) return;
            _lessonScreen = screen;
            _lessonScreen.Open();
            LessonData = lesson;
            ChangeState(LessonState.Started);
        }

        public void StartLesson()
        {
            // With no exercises, the explanation page is shown and the intro event is raised with
            // a null exercise.
            if (HasNoExercice)
            {
                ChangeState(LessonState.LessonExplanationPage);
                _currentExercice.Value = null;
                LessonsEvents.Instance.IntroScreenDisplayed(LessonData, null);
            }
            else
            {
                GoToNextExercice(true);
            }
        }

        public void FinishLesson()
        {
            // A lesson that was never started, or was already finished, is ignored, so a second
            // call raises no second event.
            if (_lessonState.Value == LessonState.NotStarted) return;
            // The screen is closed only if it is still in the UI stack.
            if (_lessonScreen.IsInStack.Value)
            {
                _lessonScreen.Close();
            }

            // Read before the state is reset; this is the completion flag sent with the finished
            // event.
            bool lessonCompleted = _exerciceSequence.Value.IsFinished();

            ChangeState(LessonState.NotStarted);
            LessonsEvents.Instance.LessonFinished(lessonCompleted, LessonData);
        }

        public void SetExerciceSequence(ExerciceSequence exerciceSequence)
        {
            // The current exercise and topic are cleared before the new sequence is published, so
            // listeners never pair an old exercise with the new sequence.
            _currentExercice.Value = null;
            _currentTopic.Value = null;
            _exerciceSequence.Value = exerciceSequence;
            // Distinct keeps the order of first appearance; for example, exercise topics A, A, B,
            // A give [A, B].
            _lessonTopics = exerciceSequence.Exercices.Select(e => e.Topic).Distinct().ToList();
        }

        /// <summary>
        /// Advances to the next exercise, or finishes the lesson once the sequence is done, then
        /// chooses between exercise mode and a page; returns null in both no-exercise cases. Only
        /// StartLesson passes isIntro as true.
        /// </summary>
        private Exercice GoToNextExercice(bool isIntro = false)
        {
            if (HasNoExercice) return null;
            // Reached from the delayed finish of the last exercise, so the lesson ends through the
            // normal FinishLesson path.
            if (ExerciceSequence.IsFinished())
            {
                FinishLesson();
                return null;
            }
            
            var exercice = ExerciceSequence.GetNext();
            // Captured before the property changes, so the page-skipping check can compare the old
            // exercise with the new one.
            Exercice previousExercice = _currentExercice.Value;
            
            // The exercise is prepared before it is published, so listeners of CurrentExercice
            // receive a prepared exercise.
            exercice.Prepare();
            _currentExercice.Value = exercice;
            RefreshTopic(exercice);


            if (ShouldSkipLessonPageBetweenExercices(previousExercice, exercice))
            {
                ChangeState(LessonState.Exercice);
            }
            else
            {
                // For word lessons, the first exercise opens on the explanation page when there is
                // one and word pages are shown; otherwise it opens on the word page.
                if (LessonData is WordLessonData)
                {
                    if (isIntro && HasLessonExplanationAndWords())
                        ChangeState(LessonState.LessonExplanationPage);
                    else
                        ChangeState(LessonState.WordLessonPage);
                }
                else
                {
                    ChangeState(LessonState.LessonExplanationPage);
                }

                // The intro event is raised only when a page is shown, not when going straight to
                // the exercise.
                LessonsEvents.Instance.IntroScreenDisplayed(LessonData, exercice);
            }

            // Runs on every path, so the finish of the new exercise always drives the next step.
            ListenToEndOfCurrentExercice();

            return exercice;
        }

        /// <summary>
        /// The first exercise, and the same exercise returned again, never skip the page.
        /// Single-topic lessons, and word lessons with SkipWordPages, skip it after that; other
        /// lessons skip it only when the topic stays the same. For example, A to A goes straight to
        /// the exercise, while A to B shows B's page.
        /// </summary>
        private bool ShouldSkipLessonPageBetweenExercices(Exercice previousExercice, Exercice nextExercice)
        {
            if (previousExercice == null) return false;
            if (previousExercice == nextExercice) return false;

            switch (LessonData)
            {
                case SingleTopicLessonData _: return true;
                case WordLessonData wordLessonData:
                    if (wordLessonData.SkipWordPages)
                        return true;
                    break;
            }

            return previousExercice.Topic == nextExercice.Topic;
        }

        private void RefreshTopic(Exercice exercice)
        {
            // Each new exercise moves the most advanced topic forward and resets any earlier topic
            // the player had browsed back to.
            _mostAdvancedTopic = exercice.Topic;
            _currentTopic.Value = exercice.Topic;
        }

        private void ChangeState(LessonState state)
        {
            _lessonState.SetValueAndForceNotify(state);
        }

        private void ListenToEndOfCurrentExercice()
        {
            // The previous exercise's subscriptions are dropped first, so an exercise that already
            // finished cannot advance the lesson again.
            StopListeningToEndOfExercice();
            _currentExercice.Value.IsFinishedObservable.Subscribe(_ => NotifyExerciceFinished(true))
                .AddTo(_exerciceDisposable);
            // The delayed subscription raises the finished event and advances; disposing
            // _exerciceDisposable within that half second cancels it.
            _currentExercice.Value.IsFinishedObservable.Delay(TimeSpan.FromSeconds(DelayInSecBeforePassingToNextMinigame)).Subscribe(_ =>
            {
                NotifyExerciceFinished(false);
                GoToNextExercice();
            }).AddTo(_exerciceDisposable);
        }

        private void NotifyExerciceFinished(bool justFinished)
        {
            if (justFinished)
                LessonsEvents.Instance.ExerciceJustFinished();
            else
                LessonsEvents.Instance.ExerciceFinished();
        }

        private void StopListeningToEndOfExercice()
        {
            // Disposing a CompositeDisposable makes it unusable, so a new one is created for the
            // next subscriptions.
            _exerciceDisposable?.Dispose();
            _exerciceDisposable = new CompositeDisposable();
        }


        /// <summary>
        /// If exercice needs to be skiped, we do an auto finish and pass
        /// directly to the next exercice
        /// </summary>
        public void SkipAllConsecutiveExerciceFromSameTopic(Exercice exercice, ILessonTopic topic)
        {
            // The recursion stops at the first exercise that is null, cannot be skipped, or
            // belongs to another topic.
            if (exercice == null) return;
            if (exercice.IsSkipable && exercice.Topic == topic)
            {
                // The finish listeners are dropped before AutoFinish so they cannot also advance
                // the lesson; both events are raised by hand instead.
                StopListeningToEndOfExercice();
                CurrentExercice.Value.AutoFinish();
                NotifyExerciceFinished(true);
                NotifyExerciceFinished(false);
                // GoToNextExercice subscribes to the next exercise before the recursive check; for
                // example, three skippable topic-A exercises followed by a topic-B one are all
                // auto-finished, and the B exercise is left running. A finished sequence returns
                // null, which ends the recursion.
                Exercice next = GoToNextExercice();
                SkipAllConsecutiveExerciceFromSameTopic(next, topic);
            }
        }

        public void BackAction()
        {
            // From an exercise, back shows the current topic's page: the word page for word
            // lessons that show word pages, otherwise the explanation page.
            if (_lessonState.Value == LessonState.Exercice)
            {
                if (LessonData is WordLessonData wordLessonData && !wordLessonData.SkipWordPages)
                {
                    ChangeState(LessonState.WordLessonPage);
                }
                else
                {
                    ChangeState(LessonState.LessonExplanationPage);
                }

                return;
            }

            // On a page, back goes from the first topic's word page to the explanation page when
            // there is one, otherwise to the previous topic; on the first topic with nothing
            // before it, nothing happens.
            if (_lessonState.Value.IsLessonPage())
            {
                int index = _lessonTopics.IndexOf(_currentTopic.Value);
                if (index == 0 && _lessonState.Value == LessonState.WordLessonPage && HasLessonExplanationAndWords())
                {
                    ChangeState(LessonState.LessonExplanationPage);
                }
                else if (index > 0)
                {
                    _currentTopic.Value = _lessonTopics[index - 1];
                }
            }
        }

        public void ContinueLesson()
        {
            // Forward from a page goes from the explanation page to the word page, then through
            // the topics until the most advanced one, where the exercise resumes.
            if (!_lessonState.Value.IsLessonPage()) return;
            if (_lessonState.Value == LessonState.LessonExplanationPage && HasLessonExplanationAndWords())
            {
                ChangeState(LessonState.WordLessonPage);
            }
            else if (_currentTopic.Value == _mostAdvancedTopic)
            {
                ChangeState(LessonState.Exercice);
                LessonsEvents.Instance.StartExercice();
            }
            else
            {
                // Example: with topics [A, B, C], most advanced topic C and topic A shown,
                // continuing shows B, then C, then starts the exercise.
                int index = _lessonTopics.IndexOf(_currentTopic.Value);
                _currentTopic.Value = _lessonTopics[index + 1];
            }
        }

        public bool HasLessonExplanationAndWords()
        {
            if (LessonData is WordLessonData wordLessonData && wordLessonData.HasExplanation && !wordLessonData.SkipWordPages)
                return true;
            return false;
        }

        /// <summary>
        /// A topic that is not in the list gives -1 from IndexOf, so the result is false.
        /// </summary>
        public bool IsFirstTopic(ILessonTopic topic)
        {
            return _lessonTopics.IndexOf(topic) == 0;
        }

        public bool IsMostAdvancedTopic(ILessonTopic topic)
        {
            return _mostAdvancedTopic == topic;
        }

        public bool IsHaException()
        {
            var exception = GetCurrentRelatedException();
            return exception != null && exception.IsHaException();
        }

        public bool IsHeException()
        {
            var exception = GetCurrentRelatedException();
            return exception != null && exception.IsHeException();
        }

        /// <summary>
        /// Only reading exercises and conjugation-writing exercises provide a kana pronunciation
        /// exception; for any other exercise, IsHaException and IsHeException return false.
        /// </summary>
        private Japanese.IExceptionInKanaPronunciation GetCurrentRelatedException()
        {
            if (_currentTopic == null) return null;
            switch (_currentExercice.Value)
            {
                case WriteEntryReadingExercice writeEntryReadingExercice: return writeEntryReadingExercice.Entry;
                case WriteConjugationFormExercice writeConjugationFormExercice: return writeConjugationFormExercice.ConjugatedEntryAnswer;
                default: return null;
            }
        }
    }
}
