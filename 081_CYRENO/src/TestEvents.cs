using System;
using UniRx;

/// <summary>
/// Raised when a language test ends, whatever screen ran it.
/// </summary>
public class TestEvents
{
    private static TestEvents _instance;

    public static TestEvents Instance => _instance ?? (_instance = new TestEvents());

    private readonly Subject<LanguageTest> _onTestFinished = new();
    public IObservable<LanguageTest> OnTestFinished => _onTestFinished;

    public void FinishTest(LanguageTest test) => _onTestFinished.OnNext(test);
}
