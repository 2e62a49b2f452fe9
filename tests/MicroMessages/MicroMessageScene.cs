using System.Linq;
using MicroMessages;
using Tools;
using UnityEngine;

namespace Tests.MicroMessages
{
	/// <summary>
	/// What the micro-message assets hold: a blueprint whose prefab carries the model container that
	/// 015's views read. The message on screen is the container's value on the manager's instance.
	/// </summary>
	internal static class MicroMessageScene
	{
		/// <summary>
		/// The longest time a message of the tests stays up: its duration and the 1 s gap.
		/// </summary>
		private const int LongestMessageFrames = 3 * 30 + 5;

		private static int _blueprints;

		/// <summary>
		/// Each blueprint's prefab gets a name of its own, so that its instance is found by name.
		/// </summary>
		public static MicroMessageBlueprint NewBlueprint(string name, int layer = 0)
		{
			var prefab = Prefabs.Create(name + " " + ++_blueprints);
			prefab.layer = layer;
			prefab.AddComponent<MicroMessageModelDataContainer>();
			var blueprint = ScriptableObject.CreateInstance<MicroMessageBlueprint>();
			SerializedFields.Set(blueprint, "_prefab", prefab);
			return blueprint;
		}

		/// <summary>
		/// The model that the blueprint's instance shows, null when hidden or never shown.
		/// </summary>
		public static MicroMessageModel Shown(MicroMessageBlueprint blueprint)
			=> MonoSingleton<MicroMessageManager>.Instance.GetComponentsInChildren<MicroMessageModelDataContainer>(true)
				.FirstOrDefault(c => c.name == blueprint.GetPrefab().name + "(Clone)")?.Value;

		/// <summary>
		/// Messages left by another test: dropped from the queue, and the one on screen runs out.
		/// </summary>
		public static void NoMessageOnScreen()
		{
			MonoSingleton<MicroMessageManager>.Instance.ClearQueue();
			PlayerLoop.RunFrames(LongestMessageFrames);
		}
	}
}
