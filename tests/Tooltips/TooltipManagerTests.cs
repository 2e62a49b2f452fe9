using Tools;
using Tooltips;
using UIFlow;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Xunit;
using static Tests.Tooltips.TooltipPrefab;

namespace Tests.Tooltips
{
	public class TooltipManagerTests
	{
		[Fact]
		public void TheManagerOpensATooltipAtThePointerAndATapClosesIt()
		{
			InputSystem.ResetDevices();
			var prefab = new TooltipPrefab();
			prefab.Blueprint.GetPrefab().AddComponent(typeof(TooltipManager).Assembly.GetType("Tooltips.TooltipAutoCloser"));
			InputState.Change(Mouse.current.position, new Vector2(200f, 300f));

			var tooltip = TooltipManager.Instance.Create(prefab.Blueprint).SetTitle("Potion").SetText("Heals 20 HP.").Show();
			PlayerLoop.RunFrames(4);

			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal("Potion", Text(tooltip, "Title"));
			Assert.Equal(new Vector3(200f, 360f, 0f), Find(tooltip, "Panel").transform.position);

			InputState.Change(Mouse.current.leftButton, 1f);
			PlayerLoop.RunFrames(1);
			InputState.Change(Mouse.current.leftButton, 0f);
			PlayerLoop.RunFrames(2);

			Assert.False(prefab.Screen.IsInStack.Value);
		}
	}
}
