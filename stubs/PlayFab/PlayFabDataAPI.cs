// Stand-in for PlayFab's PlayFabDataAPI: the entity-file calls (list files, initiate and finalize
// uploads), answered on the next frame by the in-memory server. An upload is initiated for the
// entity's current profile version, its bytes are PUT to the given URL (PlayFabHttp), and
// finalizing stores them and raises the profile version; a stale version is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.DataModels;

namespace PlayFab
{
	public static class PlayFabDataAPI
	{
		/// <summary>
		/// Only a client session is required by these entity calls here, checked through Call,
		/// unlike PlayFab's SDK, which needs an entity token and throws a PlayFabException without
		/// one.
		/// </summary>
		public static void GetFiles(GetFilesRequest request, Action<GetFilesResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			PlayFabClientAPI.Call(resultCallback, errorCallback, true, _ =>
			{
				PlayFabServer.Player player = FindEntity(request.Entity);
				if (player == null)
					return PlayFabClientAPI.Fail<GetFilesResponse>(PlayFabErrorCode.InvalidParams, "Entity not found");
				return (new GetFilesResponse { Entity = request.Entity, Metadata = PlayFabServer.Metadata(player), ProfileVersion = player.ProfileVersion }, null);
			});
		}

		public static void InitiateFileUploads(InitiateFileUploadsRequest request, Action<InitiateFileUploadsResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			PlayFabClientAPI.Call(resultCallback, errorCallback, true, _ =>
			{
				PlayFabServer.Player player = FindEntity(request.Entity);
				if (player == null || request.FileNames == null || request.FileNames.Count == 0)
					return PlayFabClientAPI.Fail<InitiateFileUploadsResponse>(PlayFabErrorCode.InvalidParams, "Entity and FileNames are required");
				if (request.ProfileVersion.HasValue && request.ProfileVersion.Value != player.ProfileVersion)
					return PlayFabClientAPI.Fail<InitiateFileUploadsResponse>(PlayFabErrorCode.EntityProfileVersionMismatch, "Profile version " + request.ProfileVersion + " is not " + player.ProfileVersion);
				var details = new List<InitiateFileUploadMetadata>();
				foreach (string fileName in request.FileNames)
				{
					string url = PlayFabServer.OpenUploadSlot(player, fileName);
					details.Add(new InitiateFileUploadMetadata { FileName = fileName, UploadUrl = url });
					player.PendingUploadUrls[fileName] = url;
				}
				return (new InitiateFileUploadsResponse { Entity = request.Entity, ProfileVersion = player.ProfileVersion, UploadDetails = details }, null);
			});
		}

		public static void FinalizeFileUploads(FinalizeFileUploadsRequest request, Action<FinalizeFileUploadsResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
		{
			PlayFabClientAPI.Call(resultCallback, errorCallback, true, _ =>
			{
				PlayFabServer.Player player = FindEntity(request.Entity);
				if (player == null || request.FileNames == null || request.FileNames.Count == 0)
					return PlayFabClientAPI.Fail<FinalizeFileUploadsResponse>(PlayFabErrorCode.InvalidParams, "Entity and FileNames are required");
				if (request.FileNames.Any(f => !player.PendingUploadUrls.ContainsKey(f)))
					return PlayFabClientAPI.Fail<FinalizeFileUploadsResponse>(PlayFabErrorCode.NoEntityFileOperationPending, "No upload pending for these files");
				if (request.ProfileVersion != player.ProfileVersion)
					return PlayFabClientAPI.Fail<FinalizeFileUploadsResponse>(PlayFabErrorCode.EntityProfileVersionMismatch, "Profile version " + request.ProfileVersion + " is not " + player.ProfileVersion);
				foreach (string fileName in request.FileNames)
				{
					byte[] content = PlayFabServer.TakeUpload(player.PendingUploadUrls[fileName]);
					player.PendingUploadUrls.Remove(fileName);
					if (content != null)
						PlayFabServer.StoreFile(player, fileName, content);
				}
				player.ProfileVersion++;
				return (new FinalizeFileUploadsResponse { Entity = request.Entity, Metadata = PlayFabServer.Metadata(player), ProfileVersion = player.ProfileVersion }, null);
			});
		}

		private static PlayFabServer.Player FindEntity(EntityKey entity) => entity == null ? null : PlayFabServer.FindByEntity(entity.Id);
	}
}
