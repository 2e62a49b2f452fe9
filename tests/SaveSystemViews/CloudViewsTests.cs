/*
 * Runs the cloud-save views against a save scene with a slow in-memory cloud asset, whose uploads
 * reach the files dictionary, or fail, only after TransferFrames frames. CloudScene builds that
 * scene and is shared with the button tests; Upload and UploadFromAnotherDevice make the conflict
 * path: an upload, a cloud file moved two versions ahead, then a second upload that finds it
 * ahead. Views are added by type name, their fields set through SerializedFields, and frames are
 * run so their Start and subscriptions take effect before the cloud changes. Each test checks what
 * a view shows or opens while a transfer runs, after it ends, or when a conflict arises or is
 * solved.
 */
using System;
using System.Globalization;
using System.Linq;
using Popups;
using SaveSystem;
using SaveSystem.Views;
using Tests.Popups;
using Tests.SaveSystem;
using TMPro;
using Tools;
using UIFlow;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Popups.PopupPrefab;
using static Tests.SaveSystemViews.SaveViewsTests;

namespace Tests.SaveSystemViews
{
	/// <summary>
	/// The in-memory cloud of the save tests, with transfers that take some frames and an upload
	/// that can fail, as a server does.
	/// </summary>
	public class SlowCloudSaveData : InMemoryCloudSaveData
	{
		/// <summary>
		/// Every transfer waits this many frames; tests run TransferFrames + 1 frames to get past a
		/// transfer before checking its result.
		/// </summary>
		public const int TransferFrames = 10;
		public Exception UploadFailure { get; set; }

		/// <summary>
		/// Both paths take the same delay, so a failing upload behaves like a slow server that
		/// finally errors.
		/// </summary>
		protected override IObservable<CloudSaveUploadResult> UploadToTheCloudProcess(string cloudFileName, byte[] fileContent, int profileVersion)
		{
			// UploadFailure is read when the upload begins; changing it later affects only later
			// uploads.
			if (UploadFailure != null)
				return Observable.TimerFrame(TransferFrames).ContinueWith(_ => Observable.Throw<CloudSaveUploadResult>(UploadFailure));
			// The in-memory upload observable is made before the delay but only subscribed through
			// ContinueWith once the timer fires, so the file reaches the dictionary at the end of
			// the delay, not at the call.
			var upload = base.UploadToTheCloudProcess(cloudFileName, fileContent, profileVersion);
			return Observable.TimerFrame(TransferFrames).ContinueWith(_ => upload);
		}
	}

	/// <summary>
	/// The cloud-save screens against the save system and an in-memory cloud (the game's cloud back
	/// end comes with the PlayFab parts).
	/// </summary>
	public class CloudViewsTests
	{
		/// <summary>
		/// One RecordingVersioning instance goes both to the cloud asset and to the manager, so
		/// both read the same versions. The cloud asset is appended to the list before Start,
		/// because Start hands the list to the manager and runs the loading frame.
		/// </summary>
		internal static (SaveScene scene, T cloud) CloudScene<T>() where T : SlowCloudSaveData
		{
			var scene = new SaveScene();
			var versioning = ScriptableObject.CreateInstance<RecordingVersioning>();
			var cloud = SaveScene.NewSaveData<T>("cloud", 0, new CloudSaveDataSerializable());
			SerializedFields.Set(cloud, "_versioning", versioning);
			scene.List.SetValue(scene.List.Value.Append(cloud).ToArray());
			scene.Start(versioning);
			return (scene, cloud);
		}

		internal static void Upload(SlowCloudSaveData cloud, bool force = false)
		{
			// The empty error handler matters: a UniRx subscription without one rethrows a
			// failure, which would break the tests that arm UploadFailure.
			cloud.UploadToTheCloud(force).Subscribe(_ => { }, _ => { });
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 1);
		}

		/// <summary>
		/// Another device uploaded twice since this one: the cloud file is two versions ahead.
		/// </summary>
		internal static DateTime UploadFromAnotherDevice(SlowCloudSaveData cloud)
		{
			// Reads the file left by an earlier upload; the dictionary indexer throws if nothing
			// was uploaded yet.
			var (bytes, metadata) = cloud.Files["save.gz"];
			var uploaded = new DateTime(2031, 5, 6, 7, 8, 9);
			// Only the metadata changes: the bytes stay as uploaded, ProfileVersion rises by 2,
			// say from 1 to 3, and LastUploaded becomes the fixed time, returned so a test can
			// compare it with the cloud date text.
			cloud.Files["save.gz"] = (bytes, metadata with { ProfileVersion = metadata.ProfileVersion + 2, LastUploaded = uploaded });
			return uploaded;
		}

		private static UIScreen NewScreen()
		{
			// Each screen gets its own layer and stack assets, so IsInStack tells whether this
			// screen alone was opened.
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", ScriptableObject.CreateInstance<UIScreenStack>());
			return screen;
		}

		[Fact]
		public void TheConflictScreenOpensOnAConflictShowsTheCloudDateAndClosesWhenSolved()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			Upload(cloud);
			var conflictScreen = NewScreen();
			var opener = scene.NewObject("ConflictOpener").AddComponent(GameType("CloudSyncConflictPopupOpener"));
			SerializedFields.Set(opener, "_conflictScreen", conflictScreen);
			SerializedFields.Set(opener, "_cloudSavedData", cloud);
			// The opener gets a frame to start before the conflict is made, so it already listens
			// when the second upload finds the cloud ahead.
			PlayerLoop.RunFrames(1);
			DateTime uploaded = UploadFromAnotherDevice(cloud);
			scene.Name.ChangeName("Local edit");

			Upload(cloud);

			Assert.True(cloud.IsInConflict);
			Assert.True(conflictScreen.IsInStack.Value);

			// The conflict screen's texts, set when it shows.
			var screenObject = scene.NewObject("ConflictScreen", false);
			var cloudDate = NewText(screenObject, "CloudDate", GameType("CloudConflictLastModifiedDateText"));
			SerializedFields.Set(cloudDate, "_cloudSaveData", cloud);
			SerializedFields.Set(cloudDate, "_lastModifiedText", GameText.FromText("Cloud save: #VALUE"));
			var localDate = NewText(screenObject, "LocalDate", GameType("CloudConflictLastModifiedDateText"));
			SerializedFields.Set(localDate, "_cloudSaveData", cloud);
			SerializedFields.Set(localDate, "_isLocalFiles", true);
			SerializedFields.Set(localDate, "_lastModifiedText", GameText.FromText("This device: #VALUE"));
			screenObject.SetActive(true);

			// The value is wrapped in bold tags and formatted in the current culture; the local
			// text shows the conflict's LocalFile.LastEdited in the same way.
			Assert.Equal("Cloud save: <b>" + uploaded.ToString(CultureInfo.CurrentCulture) + "</b>", cloudDate.GetComponent<TMP_Text>().text);
			Assert.Equal("This device: <b>" + cloud.CurrentConflict.LocalFile.LastEdited.ToString(CultureInfo.CurrentCulture) + "</b>",
				localDate.GetComponent<TMP_Text>().text);

			// Keeping this device's save: a forced upload overwrites the cloud copy.
			Upload(cloud, true);

			Assert.False(cloud.IsInConflict);
			Assert.False(conflictScreen.IsInStack.Value);
		}

		[Fact]
		public void TheIgnoreButtonDropsTheConflictAndWaitsForTransfers()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			Upload(cloud);
			UploadFromAnotherDevice(cloud);
			Upload(cloud);
			Assert.True(cloud.IsInConflict);
			var buttonObject = scene.NewObject("Ignore");
			var button = buttonObject.AddComponent<IgnoreCloudConflictWarningButton>();
			SerializedFields.Set(button, "_cloudSaveData", cloud);
			// The component was added to an active object, so its first OnEnable ran before
			// _cloudSaveData was set; turning the object off and on runs OnEnable again with the
			// field in place.
			buttonObject.SetActive(false);
			buttonObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.True(button.IsInteractable());

			// A transfer under way makes the button wait.
			cloud.UploadToTheCloud(true).Subscribe(_ => { }, _ => { });
			Assert.False(button.IsInteractable());
			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames + 1);
			Assert.True(button.IsInteractable());

			UploadFromAnotherDevice(cloud);
			Upload(cloud);
			Assert.True(cloud.IsInConflict);
			// Clicking drops the conflict at once, without a frame or a transfer.
			buttonObject.GetComponent<Button>().onClick.Invoke();

			Assert.False(cloud.IsInConflict);
		}

		[Fact]
		public void TheCloudIndicatorShowsTheUploadSpriteWhileUploading()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			var indicator = scene.NewObject("CloudIndicator");
			var content = new GameObject("Content");
			content.transform.SetParent(indicator.transform, false);
			var image = content.AddComponent<Image>();
			// Two separate sprites, so Assert.Same tells which one the indicator shows.
			var upload = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var import = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			var view = indicator.AddComponent(GameType("CloudSaveIndicatorView"));
			SerializedFields.Set(view, "_content", content);
			SerializedFields.Set(view, "_image", image);
			SerializedFields.Set(view, "_uploadSprite", upload);
			SerializedFields.Set(view, "_importSprite", import);
			SerializedFields.Set(view, "_cloudSaveData", cloud);
			PlayerLoop.RunFrames(1);
			Assert.False(content.activeSelf);

			cloud.UploadToTheCloud().Subscribe(_ => { }, _ => { });
			// One frame after the upload starts the indicator shows the upload sprite in white;
			// after the remaining TransferFrames frames, eleven in all, it hides again.
			PlayerLoop.RunFrames(1);

			Assert.True(content.activeSelf);
			Assert.Same(upload, image.sprite);
			Assert.Equal(Color.white, image.color);

			PlayerLoop.RunFrames(SlowCloudSaveData.TransferFrames);
			Assert.False(content.activeSelf);
		}

		[Fact]
		public void TheCloudErrorIndicatorFadesInAndOutOnAFailedUpload()
		{
			var (scene, cloud) = CloudScene<SlowCloudSaveData>();
			using var _ = scene;
			var indicator = scene.NewObject("CloudErrorIndicator");
			var content = new GameObject("Content");
			content.transform.SetParent(indicator.transform, false);
			var image = content.AddComponent<Image>();
			var view = indicator.AddComponent(GameType("CloudSaveErrorIndicatorView"));
			SerializedFields.Set(view, "_content", content);
			SerializedFields.Set(view, "_image", image);
			SerializedFields.Set(view, "_cloudSaveData", cloud);
			PlayerLoop.RunFrames(1);
			Assert.False(content.activeSelf);
			cloud.UploadFailure = new TimeoutException("server did not answer");

			Upload(cloud);

			Assert.True(content.activeSelf);
			// 1.25 s in, 1.25 s out, then hidden.
			PlayerLoop.RunFrames(36);
			Assert.InRange(image.color.a, 0.99f, 1f);
			// 36 frames reach the top of the fade-in and 40 more pass the fade-out, 76 frames
			// after the failure in all; the alpha is back at 0 when the content hides.
			PlayerLoop.RunFrames(40);
			Assert.False(content.activeSelf);
			Assert.Equal(0f, image.color.a, 3);
		}

		[Fact]
		public void ACloudSaveFromANewerAppShowsTheVersionPopup()
		{
			// Application.version is kept here and restored in finally, so the versions this test
			// sets do not carry into later tests.
			string appVersion = Application.version;
			try
			{
				// The cloud save was made by version 9.9.9 of the game.
				Application.version = "9.9.9";
				var (scene, cloud) = CloudScene<SlowCloudSaveData>();
				using var _ = scene;
				Upload(cloud);
				// Back on version 1.0.0, a new game moves to a fresh slot, which the forced
				// download below targets.
				Application.version = "1.0.0";
				scene.Manager.StartNewGame();

				var prefab = new PopupPrefab("VersionPopup");
				var opener = scene.NewObject("VersionPopupOpener").AddComponent(GameType("CloudDownloadVersionConflictPopupOpener"));
				SerializedFields.Set(opener, "_cloudSaveData", cloud);
				SerializedFields.Set(opener, "_popup", prefab.Blueprint);
				SerializedFields.Set(opener, "_popupText", GameText.FromText("Saved by #TARGET_VERSION; this is #CURRENT_VERSION."));
				SerializedFields.Set(opener, "_quitGameText", GameText.FromText("Quit"));
				SerializedFields.Set(opener, "_continue", GameText.FromText("Continue"));
				PlayerLoop.RunFrames(1);

				CloudSaveDownloadResult result = null;
				// Downloads through the cloud asset itself, with true as the second argument, into
				// the current slot; the result carries the status the opener reacts to.
				cloud.DownloadFromTheCloud(scene.CurrentSlot, true).Subscribe(r => result = r);
				PlayerLoop.RunFrames(2);

				Assert.Equal(CloudSaveDownloadStatus.CloudSaveVersionMoreRecentThatDeviceSystemVersion, result.Status);
				var popup = Shown(prefab);
				Assert.True(prefab.Screen.IsInStack.Value);
				// #TARGET_VERSION takes the version the save was uploaded under (9.9.9) and
				// #CURRENT_VERSION the running Application.version.
				Assert.Equal("Saved by 9.9.9; this is 1.0.0.", Text(popup, "Description"));
				Assert.Equal("Quit", Label(popup, "Confirm"));
				Assert.Equal("Continue", Label(popup, "Cancel"));
				// Cancel is the Continue button: it closes the popup and the screen leaves the
				// stack without quitting.
				Click(popup, "Cancel");
				PlayerLoop.RunFrames(2);
				Assert.False(prefab.Screen.IsInStack.Value);
			}
			finally
			{
				Application.version = appVersion;
			}
		}
	}
}
