/*
 * Pushes the serialized GameText into the sibling GameTextDataContainer in Awake, before any Start
 * method subscribes to it.
 */
using UnityEngine;

namespace Tools
{
	[RequireComponent(typeof(GameTextDataContainer))]
	public class GameTextDataSetter : MonoBehaviour
	{
		#region private fields and properties

		[SerializeField]
		private GameText _gameText;

		#endregion
		#region MonoBehavior Functions

		void Awake()
		{
			GetComponent<GameTextDataContainer>()
				.SetValue(_gameText);
		}

		#endregion

	}
}
