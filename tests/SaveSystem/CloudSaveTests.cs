/*
 * Tests cloud upload and download against an in-memory BaseCloudSaveData. The fake stores each
 * upload by file name, with metadata whose profile version is one above the version passed in. It
 * answers metadata queries from that store and finds downloads by the stored URL. All of this runs
 * through Observable.Return, so the test reads each result right after Subscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.SaveSystem
{
	/// <summary>
	/// A cloud backend kept in memory, as a game's cloud holder talks to its server: the server
	/// keeps one file per name and counts the profile version up on each upload.
	/// </summary>
	public class InMemoryCloudSaveData : BaseCloudSaveData
	{
		/// <summary>
		/// Keyed by cloud file name; a later upload under the same name replaces the earlier entry.
		/// </summary>
		public readonly Dictionary<string, (byte[] bytes, CloudFileMetadata metadata)> Files = new Dictionary<string, (byte[], CloudFileMetadata)>();

		protected override bool AreOnlineFeatureAllowedByPlayer => true;
		protected override bool IsCheckingCloudMetadataIncreaseProfileVersion => false;
		protected override bool IsAccountLinkedByPlayer(string saveDirectory) => true;

		protected override IObservable<CloudSaveUploadResult> UploadToTheCloudProcess(string cloudFileName, byte[] fileContent, int profileVersion)
		{
			// A profile version p is stored as p + 1, and that value is returned as the upload's
			// version.
			var metadata = new CloudFileMetadata(cloudFileName, profileVersion + 1, DateTime.Now, fileContent.Length, "memory://" + cloudFileName);
			Files[cloudFileName] = (fileContent, metadata);
			return Observable.Return(new CloudSaveUploadResult(CloudSaveUploadStatus.Success, metadata.ProfileVersion));
		}

		protected override IObservable<CloudFileMetadata> GetCloudFileMetadata(string cloudFileName, string saveDirectory)
		{
			// A file that was never uploaded gives null metadata rather than an error.
			return Observable.Return(Files.TryGetValue(cloudFileName, out var file) ? file.metadata : null);
		}

		protected override IObservable<byte[]> DownloadFromCloudProcess(string saveDirectory, string url)
		{
			// First throws if no stored file has that URL.
			return Observable.Return(Files.Values.First(file => file.metadata.Url == url).bytes);
		}
	}

	public class CloudSaveTests
	{
		[Fact]
		public void UploadedSlotDownloadsIntoAnotherSlotAndLoadsThere()
		{
			using var scene = new SaveScene();
			var versioning = ScriptableObject.CreateInstance<RecordingVersioning>();
			var cloud = SaveScene.NewSaveData<InMemoryCloudSaveData>("cloud", 0, new CloudSaveDataSerializable());
			SerializedFields.Set(cloud, "_versioning", versioning);
			// The cloud holder is appended to the scene's save list, so the manager handles it
			// along with the other data.
			scene.List.SetValue(scene.List.Value.Append(cloud).ToArray());
			var manager = scene.Start(versioning);
			scene.Name.ChangeName("Uploaded");
			int uploads = 0;
			cloud.OnSaveDataUploaded.Subscribe(_ => uploads++);

			CloudSaveUploadResult uploaded = null;
			cloud.UploadToTheCloud().Subscribe(result => uploaded = result);

			Assert.True(uploaded.Success);
			Assert.Equal(1, uploads);
			Assert.False(cloud.IsUploading.Value);
			// The slot's cloud data records the profile version returned by the upload, which is
			// 1.
			Assert.Equal(1, cloud.ReadData(scene.CurrentSlot).U.P);

			manager.StartNewGame();
			string newSlot = scene.CurrentSlot;
			CloudSaveDownloadResult downloaded = null;
			// The download goes into the fresh slot made by StartNewGame. That slot is then
			// loaded, so the downloaded name replaces the new game's default.
			cloud.DownloadFromTheCloud(newSlot, true).Subscribe(result => downloaded = result);
			manager.LoadFromFullDirectory(newSlot, true, true);

			Assert.Equal(CloudSaveDownloadStatus.Ok, downloaded.Status);
			Assert.Equal(newSlot, scene.CurrentSlot);
			Assert.Equal("Uploaded", scene.Name.CharacterName);
			Assert.Equal(1, cloud.ReadData(newSlot).U.P);
		}
	}
}
