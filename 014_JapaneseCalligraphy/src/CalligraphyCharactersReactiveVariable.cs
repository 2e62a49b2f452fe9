/*
 * Makes a ReactiveVariable of CalligraphyCharactersWithIndex creatable as an asset from the
 * editor's create menu.
 */
using Tools;
using UnityEngine;

namespace JapaneseCalligraphy
{
	[CreateAssetMenu(menuName = "Scriptables/Japanese Calligraphy/Calligraphy Characters Reactive Variable")]
	public class CalligraphyCharactersReactiveVariable : ReactiveVariable<CalligraphyCharactersWithIndex>
	{
	}
}
