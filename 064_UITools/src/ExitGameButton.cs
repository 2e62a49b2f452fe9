/*
 * Button that calls Tools.Utils.ExitGame on click, passing the serialized _onlyNotify flag.
 */
using UnityEngine;

namespace UITools
{
    internal sealed class ExitGameButton : BasicButton
    {
        [SerializeField]
        private bool _onlyNotify;

        protected override void ClickAction()
        {
            Tools.Utils.ExitGame(_onlyNotify);
        }
    }
}
