/*
 * Button whose click sends the assigned TextTyper back one page, passing false to
 * ReturnToPreviousPage.
 */
using UITools;
using UnityEngine;

namespace TextTools {
    
    public class PreviousTyperStepButton : BasicButton {
        [SerializeField] private TextTyper _typer;
        protected override void ClickAction() {
            _typer.ReturnToPreviousPage(false);
        }
    }
}
