/*
 * Reads files attached to the logged-in player's entity in two independent steps.
 * GetFilesObservable lists the entity's files; the metadata in the response includes download
 * URLs. DownloadFileObservable then fetches raw bytes from a given URL. Each step pairs a success
 * subject and an error subject, and subscribing fires the request. The first emission or error
 * ends the sequence.
 */
using PlayFab;
using PlayFab.DataModels;
using PlayFab.Internal;
using UniRx;
using System;

namespace PlayFabHelper {
    internal class PlayFabDownloadFileService {
        private readonly Subject<PlayFabError> _onGetFileRequestError = new Subject<PlayFabError>();

        private readonly Subject<string> _onDownloadFileError = new Subject<string>();


        private readonly Subject<GetFilesResponse> _onGetFilesSuccess = new Subject<GetFilesResponse>();
        private readonly Subject<byte[]> _onFileDownloaded = new Subject<byte[]>();

        /// <summary>
        /// The entity is read when the subscription fires the request, so a PlayFab login must
        /// already have set the static player's entity.
        /// </summary>
        internal IObservable<GetFilesResponse> GetFilesObservable() {
            return _onGetFilesSuccess
                .Take(1)
                .Merge(_onGetFileRequestError.SelectMany((error) => Observable.Throw<GetFilesResponse>(
                    new PlayFabCustomError(error) {
                    })))
                .Take(1)
                .DoOnSubscribe(() => { GetFiles(); })
                .Do(_ => { });
        }

        private void GetFiles() {
            var request = new GetFilesRequest {
                Entity = GenerateEntity(),
            };
            PlayFabDataAPI.GetFiles(request, OnGetFilesSuccess, OnGetFilesRequestError);
        }

        private void OnGetFilesSuccess(GetFilesResponse response) {
            _onGetFilesSuccess.OnNext(response);
        }

        private void OnGetFilesRequestError(PlayFabError error) {
            _onGetFileRequestError.OnNext(error);
        }

        /// <summary>
        /// Download errors arrive as plain strings, so they are wrapped in a generic Exception
        /// rather than PlayFabCustomError.
        /// </summary>
        internal IObservable<byte[]> DownloadFileObservable(string url) {
            return _onFileDownloaded
                .Take(1)
                .Merge(_onDownloadFileError.SelectMany((error) => Observable.Throw<byte[]>(
                    new Exception(error)
                )))
                .Take(1)
                .DoOnSubscribe(() => { DownloadFile(url); });
        }

        private void DownloadFile(string url) {
            // SimpleGetCall performs an unauthenticated HTTP GET on the URL and returns the body
            // as bytes.
            PlayFabHttp.SimpleGetCall(url,
                OnFileDownloaded,
                OnDownloadRequestError
            );
        }

        private void OnFileDownloaded(byte[] fileData) {
            _onFileDownloaded.OnNext(fileData);
        }

        private void OnDownloadRequestError(string error) {
            _onDownloadFileError.OnNext(error);
        }

        /// <summary>
        /// A new key is built per request from PlayFabSettings.staticPlayer, so it always reflects
        /// whichever entity is currently logged in.
        /// </summary>
        private EntityKey GenerateEntity() => new EntityKey {
            Id = PlayFabSettings.staticPlayer.EntityId,
            Type = PlayFabSettings.staticPlayer.EntityType,
        };
    }
}
