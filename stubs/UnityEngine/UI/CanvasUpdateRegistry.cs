// Stand-in for UnityEngine.UI.CanvasUpdateRegistry: the graphics dirtied during a frame, rebuilt once
// each (in the order they were dirtied) at the canvas update that the player loop runs after LateUpdate,
// the frame streams and the tweens.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public static class CanvasUpdateRegistry
	{
		private static readonly List<Graphic> Dirty = new List<Graphic>();

		public static void Register(Graphic graphic)
		{
			if (!Dirty.Contains(graphic))
				Dirty.Add(graphic);
		}

		public static void Unregister(Graphic graphic) => Dirty.Remove(graphic);

		public static void PerformUpdate()
		{
			var graphics = Dirty.ToArray();
			Dirty.Clear();
			foreach (var graphic in graphics)
				if (graphic && graphic.IsActive())
					graphic.Rebuild();
		}
	}
}
