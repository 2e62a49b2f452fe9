/*
 * Asset naming a conjugable entry category through localized text and listing its related word
 * tags.
 */
using Ralvizo.Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Conjugation Entry Category Data")]
public class ConjugableEntryCategory : ScriptableObject
{
	[SerializeField] private GameText _name;

	[SerializeField] private WordTagData[] _relatedTags;

	public WordTagData[] WordTags => _relatedTags;
	public string Name => _name;
}
