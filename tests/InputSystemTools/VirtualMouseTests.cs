/*
 * Drives the gamepad-driven virtual mouse and the custom hardware cursor through simulated input,
 * checking positions, speed, visibility, cursor size and lock state. Both tests set options on the
 * shared VirtualMouseOptions and InputOptions instances. Dispose puts those options and
 * Cursor.visible back, destroys the root, runs a frame and clears the input, so later tests start
 * from the same defaults. Components are wired on an inactive root and then activated, with types
 * the tests cannot name directly looked up by full name in the library's assembly.
 */
using InputSystemTools;
using InputSystemTools.VirtualMouse;
using Tests.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using Xunit;

namespace Tests.InputSystemTools
{
	/// <summary>
	/// The virtual mouse (a gamepad-driven cursor): the right stick enables and moves it at the speed
	/// option's pace, the software cursor view follows it and hides after inactivity when the option
	/// asks; the custom hardware cursor is scaled by its option and follows the lock option.
	/// </summary>
	public class VirtualMouseTests : System.IDisposable
	{
		/// <summary>
		/// A temporary data folder, disposed near the end of Dispose after the scene it served has
		/// been destroyed.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();
		private GameObject _root;

		public VirtualMouseTests()
		{
			InputScene.Reset();
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
		}

		public void Dispose()
		{
			VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value = 1f;
			VirtualMouseOptions.Instance.CursorScaleSize.Value = 1f;
			InputOptions.Instance.HideCursorAfterInactivity.Value = false;
			InputOptions.Instance.CursorLockedStatus.Value = (int)InputOptions.CursorLock.None;
			Cursor.visible = true;
			if (_root != null)
				Object.Destroy(_root);
			// One frame lets the deferred Destroy of the root happen before the folder and the
			// simulated input go away.
			PlayerLoop.RunFrames(1);
			_folder.Dispose();
			InputScene.Clear();
		}

		[Fact]
		public void StickEnablesAndMovesTheVirtualMouseAndTheCursorViewFollows()
		{
			var actions = InputScene.NewActions();
			var gamepad = InputScene.PlugGamepad();
			VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value = 1f;
			InputOptions.Instance.HideCursorAfterInactivity.Value = true;

			_root = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
			// The root stays inactive until the virtual mouse input, the cursor view, the enabler
			// and the speed modifier are all wired.
			_root.SetActive(false);
			var input = _root.AddComponent<VirtualMouseInput>();
			SerializedFields.Set(input, "m_CursorMode", VirtualMouseInput.CursorMode.SoftwareCursor);
			SerializedFields.Set(input, "m_StickAction", InputScene.Ref(actions, "UI/VirtualMouseMove"));
			var cursor = VirtualMouseScene(actions, input);
			// The speed modifier ties input.cursorSpeed to the speed option: 400 at a multiplier
			// of 1, 800 at 2, as the asserts below read it.
			_root.AddComponent(typeof(VirtualMouseOptions).Assembly.GetType("InputSystemTools.VirtualMouse.VirtualMouseSpeedModifier"));
			_root.SetActive(true);
			// One frame enables the VirtualMouseInput so its virtual mouse device exists; its
			// position is then placed at (500,500) as the start point.
			PlayerLoop.RunFrames(1);
			InputScene.Push(input.virtualMouse.position, new Vector2(500f, 500f));

			Assert.True(InputUtils.HasVirtualMouse());
			Assert.Same(input.virtualMouse, InputUtils.GetVirtualMouse());

			// Half a second to the right at 400 pixels a second.
			InputScene.Push(gamepad.rightStick, Vector2.right);
			// Fifteen frames make the half second: x goes from 500 to 500 + 400 × 0.5 = 700, while
			// y stays 500.
			PlayerLoop.RunFrames(15);
			InputScene.Push(gamepad.rightStick, Vector2.zero);
			PlayerLoop.RunFrames(1);

			var position = input.virtualMouse.position.ReadValue();
			Assert.Equal(700f, position.x, 0);
			Assert.Equal(500f, position.y, 0);
			// The software cursor is shown at full alpha and placed exactly at the virtual mouse
			// position.
			Assert.True(cursor.GetComponent<Image>().enabled);
			Assert.Equal(1f, cursor.GetComponent<CanvasGroup>().alpha);
			Assert.Equal(new Vector3(position.x, position.y, 0f), cursor.transform.position);

			// Twice the speed once the option settles.
			VirtualMouseOptions.Instance.CursorSpeedMultiplier.Value = 2f;
			PlayerLoop.RunFrames(10);
			Assert.Equal(800f, input.cursorSpeed);
			// Down for half a second at 800: y goes from 500 to 500 − 800 × 0.5 = 100.
			InputScene.Push(gamepad.rightStick, Vector2.down);
			PlayerLoop.RunFrames(15);
			InputScene.Push(gamepad.rightStick, Vector2.zero);
			PlayerLoop.RunFrames(1);
			Assert.Equal(100f, input.virtualMouse.position.ReadValue().y, 0);

			// With the native mouse off, pointer positions come from the virtual mouse.
			InputUtils.EnableNativeMouse(false);
			Assert.Equal((Vector3)input.virtualMouse.position.ReadValue(), InputUtils.GetMouseUIPosition());
			InputUtils.EnableNativeMouse(true);

			// Five seconds without input hide the cursor.
			PlayerLoop.RunFrames(160);
			Assert.False(cursor.GetComponent<Image>().enabled);
			Assert.False(Cursor.visible);
			// One frame of stick movement is enough to show the image again.
			InputScene.Push(gamepad.rightStick, Vector2.up);
			PlayerLoop.RunFrames(1);
			InputScene.Push(gamepad.rightStick, Vector2.zero);
			Assert.True(cursor.GetComponent<Image>().enabled);
		}

		/// <summary>
		/// Adds the cursor child with an Image, a CanvasGroup and a view using a 4×4 sprite, plus
		/// the enabler on the root, wired to the move and click actions, the whole asset and the
		/// cursor image; returns the cursor child.
		/// </summary>
		private GameObject VirtualMouseScene(InputActionAsset actions, VirtualMouseInput input)
		{
			var cursor = VirtualKeyboardScene.Child(_root, "Cursor");
			cursor.AddComponent<Image>();
			cursor.AddComponent<CanvasGroup>();
			var view = cursor.AddComponent(typeof(global::InputSystemTools.Views.ControlHintDisplayer).Assembly.GetType("InputSystemTools.Views.VirtualMouseCursorView"));
			SerializedFields.Set(view, "_cursorSprite", Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero));
			var enabler = _root.AddComponent<global::InputSystemTools.VirtualMouseEnabler>();
			SerializedFields.Set(enabler, "_moveVirtualMouseAction", InputScene.Ref(actions, "UI/VirtualMouseMove"));
			SerializedFields.Set(enabler, "_virtualMouseClickAction", InputScene.Ref(actions, "UI/Click"));
			SerializedFields.Set(enabler, "_virtualMouseActions", actions);
			SerializedFields.Set(enabler, "_cursor", cursor.GetComponent<Image>());
			return cursor;
		}

		[Fact]
		public void CustomCursorIsScaledByItsOptionAndLockedByTheLockOption()
		{
			var actions = InputScene.NewActions();
			_root = new GameObject("Cursor");
			_root.SetActive(false);
			// The custom cursor uses two 8×8 textures, one for normal use and one for clicks, and
			// is wired to the Click action.
			var custom = _root.AddComponent(typeof(InputUtils).Assembly.GetType("InputSystemTools.CustomCursor"));
			SerializedFields.Set(custom, "_cursor", new Texture2D(8, 8));
			SerializedFields.Set(custom, "_clickCursor", new Texture2D(8, 8));
			SerializedFields.Set(custom, "_hotspot", new Vector2(0.5f, 0.25f));
			SerializedFields.Set(custom, "_clickAction", InputScene.Ref(actions, "UI/Click"));
			_root.SetActive(true);
			PlayerLoop.RunFrames(1);

			// At a scale option of 1 the 8-pixel texture is applied 24 pixels wide, and the
			// hotspot fractions are taken of that size: 0.5 × 24 = 12 and 0.25 × 24 = 6.
			Assert.Equal(24, Cursor.texture.width);
			Assert.Equal(new Vector2(12f, 6f), Cursor.hotspot);

			VirtualMouseOptions.Instance.CursorScaleSize.Value = 2f;
			// At option 2 the width doubles to 48 once the option has settled within these frames.
			PlayerLoop.RunFrames(40);
			Assert.Equal(48, Cursor.texture.width);

			// The lock option reaches Cursor.lockState with no frame in between: Confined maps to
			// Confined and None to None.
			InputOptions.Instance.CursorLockedStatus.Value = (int)InputOptions.CursorLock.Confined;
			Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
			InputOptions.Instance.CursorLockedStatus.Value = (int)InputOptions.CursorLock.None;
			Assert.Equal(CursorLockMode.None, Cursor.lockState);
		}
	}
}
