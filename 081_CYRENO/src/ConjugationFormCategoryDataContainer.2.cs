/*
 * Reactive data container typed for ConjugationFormCategory, with no members of its own.
 */
using Tools;
using UnityEngine;

public sealed class ConjugationFormCategoryDataContainer : ReactivePropertyDataContainer<ConjugationFormCategory>
{
    
}
