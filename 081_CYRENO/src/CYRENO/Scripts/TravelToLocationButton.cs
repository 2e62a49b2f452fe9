/*
 * A button that travels to the selected location after the player confirms in a popup. Clicking
 * builds a confirmation popup naming the location. Confirming points the required SceneTeleporter
 * at the location's main scene and spawn point, closes all UI screens, loads the scene and clears
 * the passenger carrier saved data. Optionally, the button hides itself while the selected
 * location equals the current one.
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
    public class TravelToLocationButton : BasicButton
    {
        #region EXPOSED_FIELDS

        [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;
        [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
        [SerializeField] private UIScreenStack _screenStack;
        /// <summary>
        /// When set, Start subscribes so that the button hides whenever the selected location is
        /// the current one.
        /// </summary>
        [SerializeField] private bool _hideIfSelectedIsCurrentOne;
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

            if (_hideIfSelectedIsCurrentOne)
            {
                // Only selection changes are observed, so a change of the current location alone
                // does not re-evaluate visibility. Hiding deactivates the object, but the
                // subscription lasts until destroy, so the button can reappear.
                _selectedLocation
                    .Property
                    .Subscribe(p => Show(p != _currentLocation.Value))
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
            // The selected location is read at click time and captured by the confirm callback, so
            // later selection changes do not alter the destination.
            ShowConfirmation(_selectedLocation.Value);
        }

        private void ShowConfirmation(LocationData location)
        {
            // The #VALUE placeholder in the confirmation text is replaced by the location name,
            // computed with the same flag as CurrentLocationTextView.
            MonoSingleton<PopupManager>.Instance.Create(_confirmationPopup)
                .SetDescription(_confirmationText.Replace("#VALUE", location.GetLocationName(true)))
                .SetConfirmationButtonText(_yes)
                .SetCancelButtonText(_no)
                .SetConfirmAction(() => GoToAnotherLocation(location))
                .SetImage(_travelIcon)
                .Show();
        }

        private void GoToAnotherLocation(LocationData location)
        {
            (SceneReferenceHolder destination, int startingPoint) = GetDestination(location);
            // The scene override is applied before LoadScene is called; screens close before
            // loading, and the carrier data is cleared after LoadScene returns.
            _sceneTeleporter.OverrideScene(destination, startingPoint);
            _screenStack.CloseAll();
            _sceneTeleporter.LoadScene();
            _carrierSavedData.Clear();
        }

        private (SceneReferenceHolder scene, int spawnPoint) GetDestination(LocationData location)
        {
            // Goes straight to the location's main scene at the location's own spawn point.
            return (location.GetMainScene(), location.SpawnPointValue);
        }

        #endregion
    }
}
