/*
 * Shows the JLPT filter section only when the data offers more than one JLPT level.
 */
using UITools;
using UniRx;
using UnityEngine;

public class JLPTFilterDisplayer : WidgetWithContent
{

    private void Awake()
    {
        GetComponentInParent<DictionaryEntryExistingsFilterDataContainer>()
        .ExistingJLPTLevels.Subscribe(OnJLPTLevelsChanged)
        .AddTo(gameObject);
    }
    private void OnJLPTLevelsChanged(string[] levels)
    {
        // With zero or one level there is nothing to choose between, so the section is hidden; a
        // null array also hides it.
        bool show = levels != null && levels.Length > 1;
        gameObject.SetActive(show);
    }
}
