/*
 * Shows the description text of the bound question model, localised through the serialized text
 * dictionary.
 */
using MVVM.Views;
using Tools;
using UnityEngine;

public class TestQuestionDescriptionView : BaseReactiveTextView<IQuestionDescription>
{
    [SerializeField] private GameTextDictionaryVariable _localization;

    protected override string GetText(IQuestionDescription model)
    {
        return model.GetDescription(_localization);
    }
}
