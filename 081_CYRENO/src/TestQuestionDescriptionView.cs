/*
 * Renders a question description model as text by asking it for its description through the
 * serialized localization dictionary.
 */
using MVVM.Views;
using Tools;
using UnityEngine;

public class TestQuestionDescriptionView : BaseReactiveTextView<IQuestionDescription>
{
    [SerializeField]
    GameTextDictionaryVariable _localization;

    protected override string GetText(IQuestionDescription model)
    {
        return model.GetDescription(_localization);
    }
}
