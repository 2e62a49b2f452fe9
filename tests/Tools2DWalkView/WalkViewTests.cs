/*
 * Tests the UI views that change walking: the click-to-move toggle and its object switcher, the
 * walk speed toggles, the walk and stop buttons, and the click marker. Each test instance makes
 * its own WalkScene and temporary data folder, and view types are found by name under
 * Tools2D.Walk.View. Because WalkOptions.Instance is process-wide, Dispose puts its two values
 * back before releasing the scene, the input devices and the folder.
 */
using System;
using Tests.Tools;
using Tests.Tools2DWalk;
using Tools2D.Direction;
using Tools2D.Walk;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;
using Xunit;

namespace Tests.Tools2DWalkView
{
	public class WalkViewTests : IDisposable
	{
		private readonly TempDataFolder _folder = new TempDataFolder();
		private readonly WalkScene _scene = new WalkScene();

		/// <summary>
		/// The options are reset while the temporary folder still exists, and the folder is
		/// disposed last.
		/// </summary>
		public void Dispose()
		{
			WalkOptions.Instance.ClickToMoveEnabled.Value = false;
			WalkOptions.Instance.WalkSpeed.Value = (int)WalkOptions.Speed.Slow;
			_scene.Dispose();
			InputSystem.ResetDevices();
			_folder.Dispose();
		}

		private static Type ViewType(string name) => WalkScene.GameType("Tools2D.Walk.View." + name);

		/// <summary>
		/// The object stays inactive while the Toggle and view are added and the optional callback
		/// writes the view's serialized fields. Activating it afterwards lets the view start with
		/// those fields set.
		/// </summary>
		private Toggle NewToggle(string type, Action<Component> set = null)
		{
			var go = _scene.New(type, Vector2.zero, active: false);
			var toggle = go.AddComponent<Toggle>();
			var view = go.AddComponent(ViewType(type));
			set?.Invoke(view);
			go.SetActive(true);
			return toggle;
		}

		/// <summary>
		/// At start the toggle mirrors the option's false value, and the switcher shows the pad and
		/// hides the hint. Setting isOn writes the option, and the switcher swaps which object is
		/// active.
		/// </summary>
		[Fact]
		public void TheClickToMoveToggleSetsTheOptionAndSwitchesTheControls()
		{
			WalkOptions.Instance.ClickToMoveEnabled.Value = false;
			var toggle = NewToggle("ClickToMoveOptionToggle");
			var pad = _scene.New("Pad", Vector2.zero);
			var hint = _scene.New("ClickHint", Vector2.zero);
			var switcherGo = _scene.New("Switcher", Vector2.zero, active: false);
			var switcher = switcherGo.AddComponent(ViewType("ClickToMoveObjectSwitcher"));
			SerializedFields.Set(switcher, "_clickToMoveObject", hint);
			SerializedFields.Set(switcher, "_other", pad);
			switcherGo.SetActive(true);
			Assert.False(toggle.isOn);
			Assert.True(pad.activeSelf);
			Assert.False(hint.activeSelf);

			toggle.isOn = true;

			Assert.True(WalkOptions.Instance.ClickToMoveEnabled.Value);
			Assert.True(hint.activeSelf);
			Assert.False(pad.activeSelf);
		}

		/// <summary>
		/// The two toggles act as one group. Because the option starts at Slow, the slow toggle
		/// starts on. Choosing fast sets the 1.75 multiplier and turns slow off.
		/// </summary>
		[Fact]
		public void SpeedTogglesChooseOneWalkSpeed()
		{
			WalkOptions.Instance.WalkSpeed.Value = (int)WalkOptions.Speed.Slow;
			var slow = NewToggle("WalkSpeedToggle", v => SerializedFields.Set(v, "_speed", WalkOptions.Speed.Slow));
			var fast = NewToggle("WalkSpeedToggle", v => SerializedFields.Set(v, "_speed", WalkOptions.Speed.Fast));
			Assert.True(slow.isOn);
			Assert.False(fast.isOn);

			fast.isOn = true;

			Assert.Equal(1.75f, WalkOptions.Instance.WalkSpeedMultiplier);
			Assert.False(slow.isOn);
			// Turning the chosen one off keeps the speed.
			fast.isOn = false;
			Assert.Equal(1.75f, WalkOptions.Instance.WalkSpeedMultiplier);
		}

		/// <summary>
		/// Both buttons are children of the walker and are built inactive so their fields are set
		/// before activation. One frame runs before any click. A left walk for 10 frames reaches
		/// x=-1, and the stop button holds it there. The second walk reaches -2. Deactivating the
		/// stop button, which has _autoStopOnDisable set, then stops the walker, so the next 10
		/// frames leave it at -2. Positions are compared to two decimals.
		/// </summary>
		[Fact]
		public void WalkAndStopButtonsDriveTheWalkerAbove()
		{
			var walker = _scene.Walker("Player", Vector2.zero);
			var left = new GameObject("WalkLeft");
			left.SetActive(false);
			left.transform.SetParent(walker.transform, false);
			var leftButton = left.AddComponent<Button>();
			SerializedFields.Set(left.AddComponent(ViewType("WalkToDirectionButton")), "_direction", Direction2D.Left);
			var stop = new GameObject("Stop");
			stop.SetActive(false);
			stop.transform.SetParent(walker.transform, false);
			var stopButton = stop.AddComponent<Button>();
			SerializedFields.Set(stop.AddComponent(ViewType("StopWalkButton")), "_autoStopOnDisable", true);
			left.SetActive(true);
			stop.SetActive(true);
			walker.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);

			leftButton.onClick.Invoke();
			PlayerLoop.RunFrames(10);
			Assert.Equal(-1f, walker.transform.position.x, 2);
			stopButton.onClick.Invoke();
			PlayerLoop.RunFrames(10);
			Assert.Equal(-1f, walker.transform.position.x, 2);

			leftButton.onClick.Invoke();
			PlayerLoop.RunFrames(10);
			stop.SetActive(false);
			PlayerLoop.RunFrames(10);
			Assert.Equal(-2f, walker.transform.position.x, 2);
		}

		/// <summary>
		/// The camera is tagged MainCamera with a 16:9 aspect, and a layer mask of -1 lets the
		/// raycast hit every layer. The marker is hidden until a click.
		/// </summary>
		[Fact]
		public void TheClickMarkerShowsAtTheTargetUntilTheWalkEnds()
		{
			InputSystem.ResetDevices();
			WalkOptions.Instance.ClickToMoveEnabled.Value = true;
			var camera = _scene.New("Camera", Vector2.zero);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().aspect = 16f / 9f;
			var walker = _scene.Walker("Player", Vector2.zero);
			var controller = walker.gameObject.AddComponent<ClickToMoveController>();
			SerializedFields.Set(controller, "_layersForRaycast", (LayerMask)(-1));
			var marker = new GameObject("Marker");
			marker.transform.SetParent(walker.transform, false);
			marker.AddComponent(ViewType("ClickToMoveIndicatorView"));
			walker.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.False(marker.activeSelf);

			// One unit is 108 pixels from the screen centre (960, 540).
			InputState.Change(Mouse.current.position, new Vector2(960f + 2f * 108f, 540f));
			// Press and release are set on separate frames, so the controller sees a full click.
			InputState.Change(Mouse.current.leftButton, 1f);
			PlayerLoop.RunFrames(1);
			InputState.Change(Mouse.current.leftButton, 0f);
			PlayerLoop.RunFrames(5);

			Assert.True(marker.activeSelf);
			Assert.Equal(new Vector3(2f, 0f, 0f), marker.transform.position);
			// The target is 2 units away, 20 frames at 0.1 a frame, so after 30 more frames the
			// walk has ended and the marker is hidden again.
			PlayerLoop.RunFrames(30);
			Assert.False(marker.activeSelf);
		}
	}
}
