/*
 * Holds a reactive UnlockableConjugationForm and adds nothing to its base container.
 */
using Tools;
using UniRx;
using UnityEngine;

public class UnlockableConjugationFormDataContainer : ReactivePropertyDataContainer<UnlockableConjugationForm>
{
    
}
