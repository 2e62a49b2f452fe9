/*
 * On Start it subscribes to the reactive variable and loads each emitted value into the sibling
 * WordCalligraphyDataContainer, using the value's characters and index, or null for a null value.
 * AddTo ties the subscription's disposal to this game object.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy
{
	[RequireComponent(typeof(WordCalligraphyDataContainer))]
	public class WordCalligraphyDataSetterFromVariable : MonoBehaviour
	{
		[SerializeField] private CalligraphyCharactersReactiveVariable _variable;
		
		private void Start()
		{
			var data = GetComponent<WordCalligraphyDataContainer>();
			_variable.Property
				.Subscribe(v =>
				{
					if (v == null)
					{
						data.SetCharacters(null);
					}
					else
					{
						data.SetCharacters(v.Characters, v.Index);
					}
				})
				.AddTo(gameObject);
		}
	}
}
