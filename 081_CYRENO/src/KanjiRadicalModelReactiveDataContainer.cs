/*
 * Reactive holder of one radical model that child views find through their parents.
 */
using Tools;

public class KanjiRadicalModelReactiveDataContainer : ReactivePropertyDataContainer<KanjiRadicalModel>
{
    
}
