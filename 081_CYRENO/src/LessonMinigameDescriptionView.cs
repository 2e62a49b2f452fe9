/*
 * Shows the description of each non-null current exercise of the parent lesson, which the exercise
 * builds from the localization dictionary. A null exercise leaves the previous text in place.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

sealed class LessonMinigameDescriptionView : BasicText
{
    [SerializeField] private GameTextDictionaryVariable _localization;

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
