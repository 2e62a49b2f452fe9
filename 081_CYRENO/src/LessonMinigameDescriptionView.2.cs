/*
 * Sets the text to the localized description of each non-null current exercice, using the assigned
 * dictionary; a null exercice keeps the previous text.
 */
using Tools;
using UnityEngine;
using UniRx;

internal sealed class LessonMinigameDescriptionView : TextTools.BasicText
{
    [SerializeField]
    private GameTextDictionaryVariable _localization;
    
    private void Start()
    {
        GetComponentInParent<LessonDataContainer>()
            .CurrentExercice
            .Where(minigame => minigame != null)
            .Subscribe(Init)
            .AddTo(gameObject);
    }

    private void Init(Exercice minigame)
    {
        SetText(minigame.GetDescription(_localization));
    }
}
