// Stand-in for PlayFab.Internal.PlayFabHttp's plain GET and PUT calls, used for entity-file
// download and upload URLs: they reach the in-memory server's file store (no network) and answer
// on the next frame; an unknown URL answers with an error text.
using System;

namespace PlayFab.Internal
{
	public static class PlayFabHttp
	{
		public static void SimpleGetCall(string fullUrl, Action<byte[]> successCallback, Action<string> errorCallback)
		{
			PlayFabServer.Answer(() =>
			{
				byte[] content = fullUrl == null ? null : PlayFabServer.Download(fullUrl);
				if (content == null)
					errorCallback?.Invoke("404 Not Found: " + fullUrl);
				else
					successCallback?.Invoke(content);
			});
		}

		public static void SimplePutCall(string fullUrl, byte[] payload, Action<byte[]> successCallback, Action<string> errorCallback)
		{
			PlayFabServer.Answer(() =>
			{
				if (payload == null || !PlayFabServer.PutUpload(fullUrl, payload))
					errorCallback?.Invoke("400 Bad Request: " + fullUrl);
				else
					successCallback?.Invoke(Array.Empty<byte>());
			});
		}
	}
}
