/*
 * Asset-backed reactive variable holding the word pool's DictionaryEntry array.
 */
using Tools;
using UnityEngine;

namespace MelreRo
{
    [CreateAssetMenu(menuName = "Scriptables/MelreRo/Word Pool")]
    public class WordPool : ReactiveVariable<DictionaryEntry[]>
    {
        
    }
}
