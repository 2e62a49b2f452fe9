/*
 * Tests the tooltip path through TooltipManager.Instance and through the text tooltip opener
 * button. Unlike TooltipTests, which build the builder themselves, these go through the manager,
 * so the pointer is set on the current Mouse with InputState.
 */
using Tools;
using Tooltips;
using Tooltips.Views;
using UniRx;
using UIFlow;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;
using Xunit;
using static Tests.Tooltips.TooltipPrefab;

namespace Tests.Tooltips
{
	public class TooltipManagerTests
	{
		[Fact]
		public void TheManagerOpensATooltipAtThePointerAndATapClosesIt()
		{
			// Resetting the devices clears any mouse state left by other tests. The closer type is
			// added to the prefab by name, so a tap can close the tooltip.
			InputSystem.ResetDevices();
			var prefab = new TooltipPrefab();
			prefab.Blueprint.GetPrefab().AddComponent(typeof(TooltipManager).Assembly.GetType("Tooltips.TooltipAutoCloser"));
			InputState.Change(Mouse.current.position, new Vector2(200f, 300f));

			var tooltip = TooltipManager.Instance.Create(prefab.Blueprint).SetTitle("Potion").SetText("Heals 20 HP.").Show();
			PlayerLoop.RunFrames(4);

			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal("Potion", Text(tooltip, "Title"));
			// The panel sits 60 px above the pointer at (200, 300).
			Assert.Equal(new Vector3(200f, 360f, 0f), Find(tooltip, "Panel").transform.position);

			// A press and a release on separate frames make one tap, and two more frames are
			// enough for the screen to leave its stack.
			InputState.Change(Mouse.current.leftButton, 1f);
			PlayerLoop.RunFrames(1);
			InputState.Change(Mouse.current.leftButton, 0f);
			PlayerLoop.RunFrames(2);

			Assert.False(prefab.Screen.IsInStack.Value);
		}

		/// <summary>
		/// The button is 40 px high, which is the vertical offset the opened model is expected to
		/// carry, together with the TextTooltipButton tag. The using declaration disposes the
		/// subscription when the test ends.
		/// </summary>
		[Fact]
		public void TheTextTooltipButtonOpensItsTextOneButtonHeightFromThePointer()
		{
			var prefab = new TooltipPrefab();
			var go = new GameObject("Help", typeof(RectTransform));
			((RectTransform)go.transform).sizeDelta = new Vector2(120f, 40f);
			var button = go.AddComponent<Button>();
			var opener = go.AddComponent<GameTextTooltipOpenerButton>();
			SerializedFields.Set(opener, "_tooltip", prefab.Blueprint);
			SerializedFields.Set(opener, "_text", GameText.FromText("Press A to jump."));
			TooltipModel opened = null;
			using var subscription = TooltipManager.Instance.TooltipOpenedObservable.Subscribe(model => opened = model);
			PlayerLoop.RunFrames(1);

			button.onClick.Invoke();
			PlayerLoop.RunFrames(3);

			Assert.True(prefab.Screen.IsInStack.Value);
			Assert.Equal(("Press A to jump.", "TextTooltipButton", 40f), (opened.Text, opened.Tag, opened.VerticalOffset));
			prefab.Screen.Close();
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
