/*
 * Reactive property container that holds a single ConjugatedEntry for observers.
 */
using Ralvizo.Tools;

public class ConjugatedEntryDataContainer : ReactivePropertyDataContainer<ConjugatedEntry> { }
