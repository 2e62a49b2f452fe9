/*
 * Button that deactivates the assigned _objectToClose when clicked.
 */
using UnityEngine;

namespace UITools
{
    public class CloseWidgetButton : BasicButton
    {
        [SerializeField] private GameObject _objectToClose;

        protected override void ClickAction()
        {
            _objectToClose.SetActive(false);
        }
    }
}
