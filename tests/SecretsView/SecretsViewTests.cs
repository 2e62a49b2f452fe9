/*
 * Tests the secrets save and its two views. A secret is a SecretData asset with a key. The save
 * holder unlocks secrets, raises OnSecretDiscovered and counts them. The count view writes that
 * count when it is enabled, and the feedback view shows a micro message on each discovery. Tests
 * that persist add the holder to the save scene's list before Start, and a second save scene on
 * the same data path checks what was kept.
 */
using System.Collections.Generic;
using System.Linq;
using MicroMessages;
using Secrets;
using Secrets.View;
using Tests.SaveSystem;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.MicroMessages.MicroMessageScene;

namespace Tests.SecretsView
{
	public class SecretsViewTests
	{
		/// <summary>
		/// Each call makes a fresh asset with only its key set; the duplicate-unlock test shows two
		/// assets with the same key count as one secret.
		/// </summary>
		private static SecretData NewSecret(string key)
		{
			var secret = ScriptableObject.CreateInstance<SecretData>();
			SerializedFields.Set(secret, "_key", key);
			return secret;
		}

		/// <summary>The secrets save, in the save scene's list so the loader loads it.</summary>
		private static SecretsSavedDataHolder AddSecretsSave(SaveScene scene)
		{
			var saved = SaveScene.NewSaveData<SecretsSavedDataHolder>("secrets", 0, new SerializableSecretsSavedData());
			// Appended before the save scene starts, so the loader includes this save.
			scene.List.SetValue(scene.List.Value.Append(saved).ToArray());
			return saved;
		}

		private static (GameObject Go, TMP_Text Text) NewCountView(SecretsSavedDataHolder saved)
		{
			var go = new GameObject("SecretsFound");
			// Kept inactive while the view is added and its save is set, so enabling it afterwards
			// reads a save that is already in place.
			go.SetActive(false);
			var text = go.AddComponent<TextMeshProUGUI>();
			SerializedFields.Set(go.AddComponent<SecretDiscoveredCountView>(), "_secretSavedData", saved);
			go.SetActive(true);
			return (go, text);
		}

		[Fact]
		public void CountViewWritesTheNumberOfSecretsFoundWhenShown()
		{
			using var scene = new SaveScene();
			var saved = AddSecretsSave(scene);
			scene.Start();
			// A true second argument writes the discovery to the file; the last test shows false
			// keeps it out of the file.
			saved.UnlockSecret(NewSecret("realNinja"), true);
			saved.UnlockSecret(NewSecret("valrivioLove"), true);

			var (go, text) = NewCountView(saved);
			Assert.Equal("2", text.text);

			// Read on enable only: a discovery while shown shows at the next opening.
			saved.UnlockSecret(NewSecret("cellar"), true);
			Assert.Equal("2", text.text);
			go.SetActive(false);
			go.SetActive(true);
			Assert.Equal("3", text.text);
			// Destroyed and given a frame so the view is gone before the next test.
			Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void DiscoveryShowsTheSecretFoundMessage()
		{
			NoMessageOnScreen();
			var saved = ScriptableObject.CreateInstance<SecretsSavedDataHolder>();
			var blueprint = NewBlueprint("SecretToast");
			var sound = ScriptableObject.CreateInstance<GameSound>();
			var go = new GameObject("SecretFeedback");
			var view = go.AddComponent<SecretDiscoveredFeedbackView>();
			SerializedFields.Set(view, "_messageText", GameText.FromText("Secret found!"));
			SerializedFields.Set(view, "_microMessage", blueprint);
			SerializedFields.Set(view, "_secretSavedData", saved);
			SerializedFields.Set(view, "_featureUnlockedSound", sound);
			SerializedFields.Set(view, "_color", Color.yellow);
			// One frame lets the view start and subscribe before the unlock.
			PlayerLoop.RunFrames(1);

			saved.UnlockSecret(NewSecret("realNinja"), false);

			// The message carries the view's text, color and sound, with no particle and a 1.5 s
			// duration.
			Assert.Equal(new MicroMessageModel("Secret found!", Color.yellow, sound, ShowParticle: false, DurationSec: 1.5f), Shown(blueprint));
			Object.Destroy(go);
			NoMessageOnScreen();
		}

		[Fact]
		public void ASecretIsFoundOnceAndKeptAtTheNextStart()
		{
			using var first = new SaveScene();
			var saved = AddSecretsSave(first);
			first.Start();
			var discovered = new List<string>();
			saved.OnSecretDiscovered.Subscribe(discovered.Add);

			saved.UnlockSecret(NewSecret("realNinja"), true);
			// Unlocking the same key again raises nothing and counts nothing.
			saved.UnlockSecret(NewSecret("realNinja"), true);
			saved.UnlockSecret(NewSecret("cellar"), false);

			Assert.Equal(new[] { "realNinja", "cellar" }, discovered);
			Assert.Equal(2, saved.Count);
			// Only the saved discovery is in the file.
			Assert.Equal(new[] { "realNinja" }, saved.ReadData(first.CurrentSlot).S);
			first.Dispose();

			// The reloaded save counts 1: the cellar, unlocked without saving, was not kept.
			using var next = new SaveScene(first.DataPath);
			var nextSaved = AddSecretsSave(next);
			next.Start();
			Assert.Equal(1, nextSaved.Count);
		}
	}
}
