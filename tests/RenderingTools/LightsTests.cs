/*
 * Tests the lights option and the 2D light helpers. LightScene sets the process-wide LightOptions
 * value before building, then creates the lights, a material-switching sprite, a light-only object
 * and a LightsSwitcher; it restores the option on disposal. The option tests check that each part
 * follows LightsEnabled both at build time and when it changes. The remaining tests drive the
 * colour, oscillation and flash helpers frame by frame. Non-public types are found by name in the
 * assembly that holds LightOptions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using RenderingTools;
using Tests.Tools;
using Tests.UITools;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

namespace Tests.RenderingTools
{
	/// <summary>
	/// A lit scene: two 2D lights, a sprite that has a lit and an unlit material, an object shown only
	/// with lights, the scene's LightsSwitcher; and the options screen's lights toggle.
	/// </summary>
	internal sealed class LightScene : IDisposable
	{
		/// <summary>
		/// Holds the saved option data. It is disposed last, after the option has been reset.
		/// </summary>
		public readonly TempDataFolder Folder = new TempDataFolder();
		public readonly List<Light2D> Lights = new List<Light2D>();
		public readonly Material Lit = new Material { name = "Lit" };
		public readonly Material Unlit = new Material { name = "Unlit" };
		public SpriteRenderer Sprite;
		public GameObject LightOnlyObject;
		public GameObject Switcher;
		/// <summary>
		/// Every object made through NewObject, destroyed on Dispose.
		/// </summary>
		private readonly List<GameObject> _objects = new List<GameObject>();

		public LightScene(bool lightsOptionOn)
		{
			// Set before Build, so components enabled during Build see the chosen option.
			LightOptions.Instance.LightsEnabled.Value = lightsOptionOn;
		}

		public GameObject NewObject(string name)
		{
			var go = new GameObject(name);
			_objects.Add(go);
			return go;
		}

		/// <summary>
		/// The true flag makes an unknown name throw instead of returning null.
		/// </summary>
		public Type PartType(string name) => typeof(LightOptions).Assembly.GetType(name, true);

		/// <summary>
		/// A lightCount of 0 gives a scene with no Light2D. The sprite starts on Lit, and its
		/// switcher fields are set while it is inactive. The final frame lets every added component
		/// start.
		/// </summary>
		public void Build(int lightCount = 2)
		{
			for (var i = 0; i < lightCount; i++)
				Lights.Add(NewObject("Light" + i).AddComponent<Light2D>());
			var sprite = NewObject("Sprite");
			sprite.SetActive(false);
			Sprite = sprite.AddComponent<SpriteRenderer>();
			Sprite.material = Lit;
			var materialSwitcher = sprite.AddComponent<LightReceiverMaterialSwitcher>();
			SerializedFields.Set(materialSwitcher, "_litMaterial", Lit);
			SerializedFields.Set(materialSwitcher, "_unlitMaterial", Unlit);
			sprite.SetActive(true);
			LightOnlyObject = NewObject("Glow");
			LightOnlyObject.AddComponent<ObjectRelativeToLightOption>();
			Switcher = NewObject("LightsSwitcher");
			Switcher.AddComponent<LightsSwitcher>();
			PlayerLoop.RunFrames(1);
		}

		public void Dispose()
		{
			// Uses DestroyImmediate. The null check skips objects already gone, such as a switcher
			// that removed itself.
			foreach (var go in _objects)
				if (go != null)
					UnityEngine.Object.DestroyImmediate(go);
			// The option is process-wide: back to its default before the folder goes.
			LightOptions.Instance.LightsEnabled.Value = true;
			Folder.Dispose();
		}
	}

	public class LightsTests
	{
		[Fact]
		public void TheLightsOptionTurnsEveryLightOffAndOnAndSwapsTheMaterials()
		{
			using var scene = new LightScene(true);
			scene.Build();
			var toggleObject = UIScene.NewUIObject("LightsToggle");
			var toggle = toggleObject.AddComponent<Toggle>();
			toggleObject.AddComponent(scene.PartType("RenderingTools.Views.LightEffectEnableToggle"));
			// The toggle starts on because the scene was built with the option true.
			Assert.True(toggle.isOn);
			Assert.All(scene.Lights, l => Assert.True(l.enabled));
			Assert.Same(scene.Lit, scene.Sprite.material);
			Assert.True(scene.LightOnlyObject.activeSelf);

			// One click turns the option off. The lights, the sprite material and the light-only
			// object must all follow without running a frame.
			PointerInput.Click(toggleObject);

			Assert.False(LightOptions.Instance.LightsEnabled.Value);
			Assert.All(scene.Lights, l => Assert.False(l.enabled));
			Assert.Same(scene.Unlit, scene.Sprite.material);
			Assert.False(scene.LightOnlyObject.activeSelf);
			// Restarting the folder and constructing a fresh LightOptions reads the option back,
			// which shows that the off value was stored.
			scene.Folder.Restart();
			Assert.False(new LightOptions().LightsEnabled.Value);

			PointerInput.Click(toggleObject);

			Assert.True(toggle.isOn);
			Assert.All(scene.Lights, l => Assert.True(l.enabled));
			Assert.Same(scene.Lit, scene.Sprite.material);
			Assert.True(scene.LightOnlyObject.activeSelf);
			UIScene.Destroy(toggleObject);
		}

		[Fact]
		public void ASceneStartsWithItsLightsOffWhenTheOptionIsOff()
		{
			using var scene = new LightScene(false);

			// With the option off, Build alone must leave every light disabled and the sprite on
			// Unlit. The switcher stays because lights exist.
			scene.Build();

			Assert.All(scene.Lights, l => Assert.False(l.enabled));
			Assert.Same(scene.Unlit, scene.Sprite.material);
			Assert.False(scene.LightOnlyObject.activeSelf);
			Assert.True(scene.Switcher != null);
		}

		[Fact]
		public void ASwitcherInASceneWithoutLightsRemovesItself()
		{
			using var scene = new LightScene(false);

			// The scene has no lights, so one more frame is expected to leave the switcher object
			// destroyed.
			scene.Build(lightCount: 0);
			PlayerLoop.RunFrames(1);

			Assert.True(scene.Switcher == null);
			// No switcher is left to swap materials on later changes.
			LightOptions.Instance.LightsEnabled.Value = true;
			Assert.Same(scene.Lit, scene.Sprite.material);
		}

		[Fact]
		public void TheLightColourIsTakenFromItsGameColour()
		{
			using var scene = new LightScene(true);
			var color = ScriptableObject.CreateInstance<GameColor>();
			SerializedFields.Set(color, "_color", new Color(1f, 0.5f, 0.25f, 1f));
			var go = scene.NewObject("Light");
			go.SetActive(false);
			var light = go.AddComponent<Light2D>();
			// The applier gets its colour while the object is inactive. Activation then applies
			// the colour.
			SerializedFields.Set(go.AddComponent(scene.PartType("RenderingTools.LightColorApplier")), "_color", color);

			go.SetActive(true);

			// The light takes the GameColor's (1, 0.5, 0.25, 1) on activation alone, with no frame
			// run.
			Assert.Equal(new Color(1f, 0.5f, 0.25f, 1f), light.color);
		}

		/// <summary>
		/// Sets a one-second period and a linear ease, so intensity and radius move in straight
		/// lines between their bounds. Everything is set while the object is inactive, and
		/// activation starts the motion.
		/// </summary>
		private static (Light2D light, Component oscillator) NewOscillatingLight(LightScene scene, float minIntensity, float maxIntensity, float minRadius, float maxRadius)
		{
			var go = scene.NewObject("Torch");
			go.SetActive(false);
			var light = go.AddComponent<Light2D>();
			var oscillator = go.AddComponent(scene.PartType("RenderingTools.Light2DIntensityOscillator"));
			SerializedFields.Set(oscillator, "_oscillationPeriodSec", 1f);
			SerializedFields.Set(oscillator, "_ease", Ease.Linear);
			SerializedFields.Set(oscillator, "_minIntensity", minIntensity);
			SerializedFields.Set(oscillator, "_maxIntensity", maxIntensity);
			SerializedFields.Set(oscillator, "_minRadius", minRadius);
			SerializedFields.Set(oscillator, "_maxRadius", maxRadius);
			go.SetActive(true);
			return (light, oscillator);
		}

		[Fact]
		public void TheIntensityOscillatesBetweenItsBoundsUntilDisabled()
		{
			using var scene = new LightScene(true);
			var (light, oscillator) = NewOscillatingLight(scene, 0.2f, 1f, 3f, 3f);
			// Activation puts the light at its minimum intensity of 0.2.
			Assert.Equal(0.2f, light.intensity);

			PlayerLoop.RunFrames(15); // half a period
			// Linear midpoint: 0.2 + (1 - 0.2) * 0.5 = 0.6, checked to two decimals.
			Assert.Equal(0.6f, light.intensity, 2);
			PlayerLoop.RunFrames(15); // at the top
			Assert.Equal(1f, light.intensity, 2);
			PlayerLoop.RunFrames(15); // on the way down
			Assert.Equal(0.6f, light.intensity, 2);
			PlayerLoop.RunFrames(15);
			Assert.Equal(0.2f, light.intensity, 2);
			// Min and max radius are the same: the radius is left alone.
			Assert.Equal(1f, light.pointLightOuterRadius);

			((Behaviour)oscillator).enabled = false;
			// Disabling the oscillator stops it, so ten more frames leave the intensity at its
			// last value of 0.2.
			PlayerLoop.RunFrames(10);

			Assert.Equal(0.2f, light.intensity, 2);
		}

		[Fact]
		public void TheRadiusOscillatesAloneWhenTheIntensityBoundsAreEqual()
		{
			using var scene = new LightScene(true);
			var (light, _) = NewOscillatingLight(scene, 0.7f, 0.7f, 2f, 4f);
			// The radius starts at its minimum of 2, while the equal intensity bounds leave the
			// intensity alone.
			Assert.Equal(2f, light.pointLightOuterRadius);

			PlayerLoop.RunFrames(15);
			// Midway: 2 + (4 - 2) * 0.5 = 3. Thirty frames after the top of 4, the radius is back
			// at 2.
			Assert.Equal(3f, light.pointLightOuterRadius, 2);
			PlayerLoop.RunFrames(15);
			Assert.Equal(4f, light.pointLightOuterRadius, 2);
			PlayerLoop.RunFrames(30);
			Assert.Equal(2f, light.pointLightOuterRadius, 2);

			// The intensity stays at 1, not 0.7, because equal bounds leave it unchanged.
			Assert.Equal(1f, light.intensity);
		}

		[Fact]
		public void AFlashRisesToItsIntensityAndFallsBackToDarkness()
		{
			using var scene = new LightScene(true);
			var light = scene.NewObject("Flash").AddComponent<Light2D>();

			light.DOFlash(2f, 1f, 3f); // one flash at 2 Hz: half a second

			// Samples the intensity on each of 16 frames. The highest value seen must be about 3,
			// and the flash must end back at 0.
			var peak = 0f;
			for (var frame = 0; frame < 16; frame++)
			{
				PlayerLoop.RunFrame();
				peak = Mathf.Max(peak, light.intensity);
			}

			Assert.Equal(3f, peak, 1);
			Assert.Equal(0f, light.intensity, 2);
		}
	}
}
