// Stand-in for Unity's player loop: the one static entry that the start, the tests and runs by hand
// call to run frames. Time advances by a fixed step, so runs repeat.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float FrameDuration = 1f / 30f;

		/// <summary>Raised at the start of each frame, before Update: the input system's update.</summary>
		public static event Action InputUpdate;

		/// <summary>Raised once a frame after LateUpdate: the UniRx frame streams.</summary>
		public static event Action FrameStreams;

		/// <summary>Raised once a frame after the frame streams: the tweens.</summary>
		public static event Action Tweens;

		public static void RunFrames(int count)
		{
			for (var i = 0; i < count; i++)
				RunFrame();
		}

		/// <summary>Sends an engine message (OnApplicationPause, OnApplicationFocus...) to every running component and asset.</summary>
		public static void Broadcast(string message, params object[] args) => Behaviours.Broadcast(message, args);

		/// <summary>Quits as the player does: OnApplicationQuit, then every object is disabled and destroyed.</summary>
		public static void Quit()
		{
			Application.Quit();
			foreach (var go in GameObject.All.ToArray())
				if (go && !go.IsAsset && go.transform.parent == null)
					go.DestroyNow();
		}

		public static void RunFrame()
		{
			Time.Advance(FrameDuration);
			InputUpdate?.Invoke();
			Behaviours.RunFrame(() =>
			{
				FrameStreams?.Invoke();
				Tweens?.Invoke();
				UI.CanvasUpdateRegistry.PerformUpdate();
			});
		}
	}
}
