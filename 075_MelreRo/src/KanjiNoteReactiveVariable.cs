using UnityEngine;
using UnityEngine.Events;
using UniRx;
using Tools;

namespace MelreRo
{
	/// <summary>
	/// A reactive variable that stores a kanji note.
	/// </summary>
	[CreateAssetMenu(menuName = "Scriptables/MelreRo/Kanji Note Reactive Variable")]
	public class KanjiNoteReactiveVariable : ReactiveVariable<IKanjiNote>
	{
	}
}
