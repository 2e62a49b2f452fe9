/*
 * Makes an IKanjiNote reactive variable creatable as a shared asset.
 */
using UnityEngine;
using Tools;

namespace MelreRo
{
    [CreateAssetMenu(menuName = "Scriptables/MelreRo/Kanji Note Reactive Variable")]
    public class KanjiNoteReactiveVariable : ReactiveVariable<IKanjiNote>
    {
    }
}
