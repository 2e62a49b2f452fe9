/*
 * Reactive data container typed for ConjugatedEntry, with no members of its own.
 */
using Tools;
using UnityEngine;

public class ConjugatedEntryDataContainer : ReactivePropertyDataContainer<ConjugatedEntry>
{
    
}
