/*
 * Spawns popup prefabs as children of its own transform, one per blueprint, and reuses them on
 * later requests; each show pushes the builder's model into the popup and then opens its screen.
 */
using System.Collections.Generic;
using UIFlow;
using UnityEngine;

namespace Popups
{
    public class PopupDisplayer : MonoBehaviour
    {
        private readonly Dictionary<PopupBlueprint, GameObject> _instantiatedPopups = new();
        
        internal GameObject ShowPopup(PopupBuilder builder)
        {
            var popup = CreatePopupIfNeeded(builder.Blueprint);
            // The model is set before Open, so anything that runs when the screen opens already
            // sees the new values.
            popup.GetComponent<PopupModelContainer>().SetValue(builder.Model,false);
            popup.GetComponent<UIScreenDisplayer>().Screen.Open();
            return popup;
        }

        private GameObject CreatePopupIfNeeded(PopupBlueprint blueprint)
        {
            if (_instantiatedPopups.ContainsKey(blueprint))
            {
                return _instantiatedPopups[blueprint];
            }

            var popupGO = Instantiate(blueprint.GetPrefab(), transform);
            _instantiatedPopups[blueprint] = popupGO;
            return popupGO;
        }
    }
}
