/*
 * An asset type, created from the given asset menu path, that holds a single DictionaryEntry
 * through its ReactiveVariable base. It adds no members of its own.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Variables/Dictionary Entry")]
public class DictionaryEntryVariable : ReactiveVariable<DictionaryEntry>
{

}
