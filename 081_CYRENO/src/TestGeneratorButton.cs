/*
 * On click, stores a test made by the ILanguageTestGenerator component on this same GameObject in
 * the shared test variable; that component must be present.
 */
using UITools;
using UnityEngine;

public class TestGeneratorButton : BasicButton
{
    [SerializeField] private LanguageTestVariable _currentTestVariable;

    protected override void ClickAction()
    {
        ILanguageTestGenerator generator = GetComponent<ILanguageTestGenerator>();
        _currentTestVariable.SetValue(generator.GenerateTest());
    }
}
