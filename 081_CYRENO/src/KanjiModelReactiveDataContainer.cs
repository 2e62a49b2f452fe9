/*
 * Gives a reactive container for a single kanji model its own concrete component type.
 */
using Tools;
using UnityEngine;

public class KanjiModelReactiveDataContainer : ReactivePropertyDataContainer<KanjiModel>
{
}
