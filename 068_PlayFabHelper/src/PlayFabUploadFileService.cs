/*
 * Each step starts from the previous step's success callback: subscribing runs InitiateUpload, its
 * response goes to PutFile, whose success calls FinalizeUpload, whose response ends the stream. A
 * PlayFab error at initiate or finalize arrives wrapped in PlayFabCustomError, a failed PUT as a
 * plain Exception with its message; the first of either ends the stream.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.DataModels;
using PlayFab.Internal;
using UniRx;

namespace PlayFabHelper {
    /// <summary>
    /// Uploads one entity file in PlayFab's three steps: initiate (for the expected profile
    /// version), put the bytes to the given URL, finalize. The finalize response carries the new
    /// profile version.
    /// </summary>
    internal class PlayFabUploadFileService {
        /// <summary>
        /// Shared by every call; each UploadFile stream takes the first value pushed to either
        /// subject.
        /// </summary>
        private readonly Subject<FinalizeFileUploadsResponse> _onUploadSuccess = new Subject<FinalizeFileUploadsResponse>();
        private readonly Subject<Exception> _onUploadError = new Subject<Exception>();

        internal IObservable<FinalizeFileUploadsResponse> UploadFile(string fileName, byte[] fileContent, int profileVersion) {
            return _onUploadSuccess
                .Take(1)
                .Merge(_onUploadError.SelectMany(error => Observable.Throw<FinalizeFileUploadsResponse>(error)))
                .Take(1)
                .DoOnSubscribe(() => { InitiateUpload(fileName, fileContent, profileVersion); });
        }

        private void InitiateUpload(string fileName, byte[] fileContent, int profileVersion) {
            var request = new InitiateFileUploadsRequest {
                Entity = GenerateEntity(),
                FileNames = new List<string> { fileName },
                ProfileVersion = profileVersion
            };
            PlayFabDataAPI.InitiateFileUploads(request,
                response => PutFile(response, fileName, fileContent),
                OnPlayFabError
            );
        }

        /// <summary>
        /// Only the first upload entry is read, as the request names one file; finalize gets the
        /// profile version initiate returned, not the caller's.
        /// </summary>
        private void PutFile(InitiateFileUploadsResponse response, string fileName, byte[] fileContent) {
            PlayFabHttp.SimplePutCall(response.UploadDetails[0].UploadUrl,
                fileContent,
                _ => FinalizeUpload(fileName, response.ProfileVersion),
                error => _onUploadError.OnNext(new Exception(error))
            );
        }

        private void FinalizeUpload(string fileName, int profileVersion) {
            var request = new FinalizeFileUploadsRequest {
                Entity = GenerateEntity(),
                FileNames = new List<string> { fileName },
                ProfileVersion = profileVersion
            };
            PlayFabDataAPI.FinalizeFileUploads(request,
                response => _onUploadSuccess.OnNext(response),
                OnPlayFabError
            );
        }

        private void OnPlayFabError(PlayFabError error) {
            // Wrapping gives subscribers the same error type as the other PlayFab services.
            _onUploadError.OnNext(new PlayFabCustomError(error));
        }

        /// <summary>
        /// Built from PlayFabSettings.staticPlayer at each step, so an entity login must have
        /// filled it before UploadFile is subscribed.
        /// </summary>
        private EntityKey GenerateEntity() => new EntityKey {
            Id = PlayFabSettings.staticPlayer.EntityId,
            Type = PlayFabSettings.staticPlayer.EntityType,
        };
    }
}
