/*
 * Asks the SaveManager singleton to load when this component starts.
 */
using Tools;
using UnityEngine;

namespace SaveSystem
{
	public class GameLoaderOnStart : MonoBehaviour
	{
		private void Start()
		{
			SaveManager.Instance.Load();
		}
	}
}
