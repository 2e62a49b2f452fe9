/*
 * A button that travels to the selected prefecture after the player confirms in a popup. The
 * destination is the prefecture's main location and its designated spawn point when save data
 * shows that location as found; otherwise it is the location the prefecture picks as default from
 * the same save data. On confirm it overrides the required SceneTeleporter's scene, closes all
 * screens, loads the scene and clears the passenger carrier data. It can also hide itself when the
 * selected prefecture is the current location's prefecture.
 */
using Popups;
using SceneTools;
using Tools;
using Tools2D.PassengerCarrier;
using UIFlow;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace CYRENO.Scripts
{
    [RequireComponent(typeof(SceneTeleporter))]
    public class TravelToPrefectureButton : BasicButton
    {
        #region EXPOSED_FIELDS

        [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;
        [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
        [SerializeField] private UIScreenStack _screenStack;
        [SerializeField] private LocationSaveDataHolder _locationSaveData;
        /// <summary>
        /// When set, Start subscribes so that the button hides while the selected prefecture
        /// matches the current location's prefecture.
        /// </summary>
        [SerializeField] private bool _hideIfSelectedPrefectureIsCurrentOne;
        [SerializeField] private PassengerCarrierSavedDataHolder _carrierSavedData;

        [Header("Confirmation Popup")]
        [SerializeField] private PopupBlueprint _confirmationPopup;
        [SerializeField] private GameText _confirmationText;
        [SerializeField] private GameText _yes;
        [SerializeField] private GameText _no;
        [SerializeField] private Sprite _travelIcon;

        #endregion

        #region FIELDS

        private SceneTeleporter _sceneTeleporter;

        #endregion

        #region UNITY_CALLBACKS

        private void Awake()
        {
            // Cached once; RequireComponent ensures a SceneTeleporter sits on this GameObject.
            _sceneTeleporter = GetComponent<SceneTeleporter>();
        }

        protected override void Start()
        {
            base.Start();

            if (_hideIfSelectedPrefectureIsCurrentOne)
            {
                // Shown when there is no current location or the selected prefecture differs from
                // the current location's prefecture. Only selection changes trigger this check,
                // and the subscription outlives deactivation.
                _selectedPrefecture
                    .Property
                    .Subscribe(p => Show(_currentLocation.Value == null || p != _currentLocation.Value.Prefecture))
                    .AddTo(gameObject);
            }
        }

        #endregion

        #region Private methods

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        protected override void ClickAction()
        {
            // The selected prefecture is read at click time and captured by the confirm callback.
            ShowConfirmation(_selectedPrefecture.Value);
        }

        private void ShowConfirmation(PrefectureData prefectureData)
        {
            // #VALUE is replaced by the prefecture name, using the same flags as
            // CurrentPrefectureTextView.
            MonoSingleton<PopupManager>.Instance.Create(_confirmationPopup)
                .SetDescription(_confirmationText.Replace("#VALUE", prefectureData.GetPrefectureNameText(false, true, true)))
                .SetConfirmationButtonText(_yes)
                .SetCancelButtonText(_no)
                .SetConfirmAction(() => GoToAnotherPrefecture(prefectureData))
                .SetImage(_travelIcon)
                .Show();
        }

        private void GoToAnotherPrefecture(PrefectureData prefectureData)
        {
            (SceneReferenceHolder destination, int startingPoint) = GetDestination(prefectureData);
            // The scene override must precede LoadScene; screens close first, and the carrier data
            // is cleared after the load call.
            _sceneTeleporter.OverrideScene(destination, startingPoint);
            _screenStack.CloseAll();
            _sceneTeleporter.LoadScene();
            _carrierSavedData.Clear();
        }

        private (SceneReferenceHolder scene, int spawnPoint) GetDestination(PrefectureData prefectureData)
        {
            // A found main location wins, and its spawn point comes from MainLocationSpawnPoint
            // rather than from that location's own SpawnPointValue.
            if (_locationSaveData.IsLocationFound(prefectureData.MainLocation))
            {
                return (prefectureData.MainLocation.GetMainScene(), prefectureData.MainLocationSpawnPoint.SpawnPointValue);
            }

            // Fallback when the main location is not found: the prefecture chooses a location
            // using the save data, and that location's own spawn point is used.
            LocationData location = prefectureData.GetDefaultLocation(_locationSaveData);
            return (location.GetMainScene(), location.SpawnPointValue);
        }

        #endregion
    }
}
