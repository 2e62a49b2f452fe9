/*
 * Reactive data container that holds the current TestQuestion.
 */
using Tools;

public class TestQuestionDataContainer : ReactivePropertyDataContainer<TestQuestion> { }
