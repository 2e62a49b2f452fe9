/*
 * Drives the cloud upload and download buttons and the exit handler against a started save scene
 * and a slow in-memory cloud, then checks what they produce: files in the cloud dictionary,
 * micro-messages, popups and errors published through ErrorManager. CloudButton adds each view by
 * type name to an inactive object, fills its serialized fields through SerializedFields, then
 * activates it and runs a frame, so the view's setup sees every field. Transfers take
 * SlowCloudSaveData.TransferFrames frames, so tests advance the player loop past that before
 * checking a result. Refusals such as an unlinked account are checked with no frames run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ErrorSystem;
using MicroMessages;
using Popups;
using SaveSystem;
using Tests.Popups;
using Tests.SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.MicroMessages.MicroMessageScene;
using static Tests.Popups.PopupPrefab;
using static Tests.SaveSystemViews.SaveViewsTests;

namespace Tests.SaveSystemViews
{
	/// <summary>
	/// A player who has not linked an account: the cloud refuses transfers.
	/// </summary>
	public class UnlinkedCloudSaveData : SlowCloudSaveData
	{
		/// <summary>
		/// Answering false for every slot makes each transfer fail the linked-account check, which
		/// the button tests expect to come out as the error asset with code 1.
		/// </summary>
		protected override bool IsAccountLinkedByPlayer(string saveDirectory) => false;
	}

	/// <summary>
	/// 024's cloud upload and download buttons and the exit handler, against the save system and the
	/// in-memory cloud, with their success messages (076) and errors (ErrorManager).
	/// </summary>
	public class CloudButtonsTests
	{
		/// <summary>
		/// Calls NoMessageOnScreen before building the scene, then reuses the cloud-view setup, so
		/// these tests and CloudViewsTests share one save scene with the cloud asset in its list.
		/// </summary>
		private static (SaveScene scene, T cloud) CloudScene<T>() where T : SlowCloudSaveData
		{
			NoMessageOnScreen();
			return CloudViewsTests.CloudScene<T>();
		}

		/// <summary>
		/// Each error asset gets its own code (1 to 4 in CloudButton), so a test can tell from
		/// IError.Code which asset a view reported.
		/// </summary>
		private static ErrorData NewError(int code, string text)
		{
			var error = ScriptableObject.CreateInstance<ErrorData>();
			SerializedFields.Set(error, "_code", code);
			SerializedFields.Set(error, "_text", GameText.FromText(text));
			return error;
		}

		private static GameColor NewColor(Color color)
		{
			var gameColor = ScriptableObject.CreateInstance<GameColor>();
			SerializedFields.Set(gameColor, "_color", color);
			return gameColor;
		}

		/// <summary>
		/// The button as the save screen holds it: its cloud asset, success message and error assets.
		/// </summary>
		private static (Button button, Component view, MicroMessageBlueprint message) CloudButton(SaveScene scene, string type, BaseCloudSaveData cloud)
		{
			// Created inactive so the view's Awake and OnEnable wait until every serialized field
			// below is set and the object is switched on.
			var buttonObject = scene.NewObject(type, false);
			var view = buttonObject.AddComponent(GameType(type));
			var message = NewBlueprint(type + "Message");
			SerializedFields.Set(view, "_cloudSaveData", cloud);
			SerializedFields.Set(view, "_successText", GameText.FromText("Done!"));
			SerializedFields.Set(view, "_successColor", NewColor(Color.green));
			SerializedFields.Set(view, "_microMessageBlueprint", message);
			// #ERROR in this text is replaced by the failure's message: a TimeoutException saying
			// "server did not answer" is reported as "Cloud: server did not answer".
			SerializedFields.Set(view, "_errorText", GameText.FromText("Cloud: #ERROR"));
			SerializedFields.Set(view, "_accountNotLinkedError", NewError(1, "link an account first"));
			SerializedFields.Set(view, "_onlineFeatureDisabledError", NewError(2, "online features are off"));
			SerializedFields.Set(view, "_cloudSaveDisabledError", NewError(3, "cloud save is off"));
			SerializedFields.Set(view, "_unknownError", NewError(4, "unknown error"));
			// Activation runs Awake and OnEnable with the fields filled, and the frame after it
			// runs Start.
			buttonObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			return (buttonObject.GetComponent<Button>(), view, message);
		}

		[Fact]
		public void TheUploadButtonUploadsTheSaveAndShowsTheSuccessMessage()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			var (button, _, message) = CloudButton(scene, "UploadSaveFileToCloudButton", cloud);
			scene.Name.ChangeName("Ada");
			Assert.True(button.IsInteractable());

			button.onClick.Invoke();

			// The button stays non-interactable for the whole transfer and is interactable again
			// only after TransferFrames + 1 frames.
			Assert.False(button.IsInteractable());
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 1);
			Assert.True(button.IsInteractable());
			Assert.Equal(1, cloud.Files["save.gz"].metadata.ProfileVersion);
			var shown = Shown(message);
			Assert.Equal("Done!", shown.Text);
			Assert.Equal(Color.green, shown.TextColor);
			Assert.Equal(1.5f, shown.DurationSec);
		}

		[Fact]
		public void TheUploadButtonAsksFirstWhenSetTo()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			var (button, view, _) = CloudButton(scene, "UploadSaveFileToCloudButton", cloud);
			var prefab = new PopupPrefab("UploadPopup");
			SerializedFields.Set(view, "_withConfirmationPopup", true);
			SerializedFields.Set(view, "_blueprint", prefab.Blueprint);
			SerializedFields.Set(view, "_confirmationText", GameText.FromText("Replace the cloud save?"));
			SerializedFields.Set(view, "_confirmButtonText", GameText.FromText("Upload"));
			SerializedFields.Set(view, "_cancelButtonText", GameText.FromText("Cancel"));

			button.onClick.Invoke();
			// Two frames let the confirmation popup open; until Confirm is clicked the cloud stays
			// empty.
			PlayerLoop.RunFrames(2);
			var popup = Shown(prefab);
			Assert.Equal("Replace the cloud save?", Text(popup, "Description"));
			Assert.Empty(cloud.Files);
			Click(popup, "Confirm");
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 1);

			Assert.True(cloud.Files.ContainsKey("save.gz"));
		}

		[Fact]
		public void AFailedUploadIsReportedWithCode30AndRetries()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			var (button, _, _) = CloudButton(scene, "UploadSaveFileToCloudButton", cloud);
			cloud.UploadFailure = new TimeoutException("server did not answer");
			var errors = new List<IError>();
			// Collects every error published while the subscription lives; disposing it at the end
			// of the test stops the collection.
			using var subscription = ErrorManager.Instance.OnError.Subscribe(errors.Add);

			button.onClick.Invoke();
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 1);

			var error = Assert.Single(errors);
			// Code 30 is none of the four error assets (codes 1 to 4), so a failed transfer is
			// reported under a code of the view's own, with the exception message put into #ERROR.
			Assert.Equal(30, error.Code);
			Assert.Equal("Cloud: server did not answer", error.Text);
			Assert.True(error.AllowRetry);
			// UploadFailure is read when an upload starts, so clearing it before RetryAction lets
			// the retried upload take the normal path and reach the cloud.
			cloud.UploadFailure = null;
			error.RetryAction();
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 1);
			Assert.True(cloud.Files.ContainsKey("save.gz"));
		}

		[Fact]
		public void WithoutALinkedAccountBothButtonsReportTheirErrorAsset()
		{
			var (scene, cloud) = CloudScene<UnlinkedCloudSaveData>();
			using var _ = scene;
			var (upload, _, _) = CloudButton(scene, "UploadSaveFileToCloudButton", cloud);
			var (download, _, _) = CloudButton(scene, "DownloadSaveFileFromCloudButton", cloud);
			var errors = new List<IError>();
			using var subscription = ErrorManager.Instance.OnError.Subscribe(errors.Add);

			// No frames run between the clicks and the check: the unlinked refusal is reported at
			// the click, before any transfer delay.
			upload.onClick.Invoke();
			download.onClick.Invoke();

			Assert.Equal(new[] { 1, 1 }, errors.Select(e => e.Code));
			Assert.All(errors, e => Assert.Equal("Cloud: link an account first", e.Text));
		}

		[Fact]
		public void TheDownloadButtonBringsTheCloudSaveIntoTheSlotAndReloadsIt()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			scene.Name.ChangeName("Uploaded");
			// Uploads through the cloud asset itself, not a button, to put a save holding the name
			// Uploaded in the cloud; StartNewGame then moves to a fresh slot with the default name
			// Player.
			cloud.UploadToTheCloud().Subscribe(_ => { });
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 1);
			scene.Manager.StartNewGame();
			string newSlot = scene.CurrentSlot;
			Assert.Equal("Player", scene.Name.CharacterName);

			var (button, view, message) = CloudButton(scene, "DownloadSaveFileFromCloudButton", cloud);

			// The new slot was written after the upload: a download that is not forced spots a
			// conflict and leaves the slot as it is.
			button.onClick.Invoke();
			PlayerLoop.RunFrames(1);
			Assert.True(cloud.IsInConflict);
			Assert.Equal("Player", scene.Name.CharacterName);
			Assert.Null(Shown(message));

			// Forcing the download skips the conflict check: the cloud save is written into the
			// current slot and reloaded, so the slot stays the same, the name becomes Uploaded and
			// the success message shows.
			SerializedFields.Set(view, "_forceDownload", true);
			button.onClick.Invoke();
			PlayerLoop.RunFrames(1);

			Assert.Equal(newSlot, scene.CurrentSlot);
			Assert.Equal("Uploaded", scene.Name.CharacterName);
			Assert.Equal("Done!", Shown(message).Text);
		}

		[Fact]
		public void WithNothingInTheCloudTheDownloadButtonSaysSo()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			var (button, view, message) = CloudButton(scene, "DownloadSaveFileFromCloudButton", cloud);
			var prefab = new PopupPrefab("NothingPopup");
			// With these fields set, an empty cloud gives a one-button popup instead of an error
			// or a success message.
			SerializedFields.Set(view, "_popupBlueprint", prefab.Blueprint);
			SerializedFields.Set(view, "_nothingToDownloadText", GameText.FromText("Nothing saved in the cloud yet."));
			SerializedFields.Set(view, "_ok", GameText.FromText("OK"));
			var errors = new List<IError>();
			using var subscription = ErrorManager.Instance.OnError.Subscribe(errors.Add);

			button.onClick.Invoke();
			PlayerLoop.RunFrames(2);

			var popup = Shown(prefab);
			Assert.Equal("Nothing saved in the cloud yet.", Text(popup, "Description"));
			Assert.Equal("OK", Label(popup, "Cancel"));
			Assert.False(IsShown(popup, "Confirm"));
			Assert.Empty(errors);
			Assert.Null(Shown(message));
			Click(popup, "Cancel");
			PlayerLoop.RunFrames(2);
		}

		[Fact]
		public void OnExitAFailedUploadOffersToQuitOrGoBackToTheGame()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			var message = NewBlueprint("ExitMessage");
			var prefab = new PopupPrefab("ExitPopup");
			// The handler is added to an active object, so its Start runs in the frame below,
			// after all its fields are set.
			var handler = scene.NewObject("Exit").AddComponent(GameType("CloudSaveGameExiterHandler"));
			SerializedFields.Set(handler, "_cloudSavedData", cloud);
			SerializedFields.Set(handler, "_microMessage", message);
			SerializedFields.Set(handler, "_uploadStartedText", GameText.FromText("Saving to the cloud..."));
			SerializedFields.Set(handler, "_uploadStartedColor", NewColor(Color.white));
			SerializedFields.Set(handler, "_errorPopup", prefab.Blueprint);
			SerializedFields.Set(handler, "_errorText", GameText.FromText("Upload failed: #ERROR"));
			SerializedFields.Set(handler, "_exitGameText", GameText.FromText("Quit"));
			SerializedFields.Set(handler, "_returnToGameText", GameText.FromText("Back"));
			PlayerLoop.RunFrames(1);
			// The failure is armed after setup, so only the upload started by the exit fails.
			cloud.UploadFailure = new TimeoutException("no network");

			// The exit button that only notifies, as the game's exit buttons do.
			Utils.ExitGame(true);

			// The upload-started message shows at once on exit, white for 2 seconds; the error
			// popup follows only when the failed upload ends.
			Assert.Equal(new MicroMessageModel("Saving to the cloud...", Color.white, DurationSec: 2f), Shown(message));
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 2);
			var popup = Shown(prefab);
			Assert.Equal("Upload failed: no network", Text(popup, "Description"));
			Assert.Equal("Quit", Label(popup, "Confirm"));
			Assert.Equal("Back", Label(popup, "Cancel"));
			// Cancel is the Back button: it closes the popup without quitting, so the application
			// keeps running and the popup screen leaves the stack.
			Click(popup, "Cancel");
			PlayerLoop.RunFrames(2);

			Assert.False(Application.IsQuitting);
			Assert.False(prefab.Screen.IsInStack.Value);
		}
	}
}
