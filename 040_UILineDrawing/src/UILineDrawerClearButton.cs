/*
 * Its click action clears the assigned drawer, lifting the pen and releasing the pool's active
 * line renderers.
 */
using UITools;
using UnityEngine;

namespace UILineDrawing
{
    public class UILineDrawerClearButton : BasicButton
    {
        [SerializeField] private UILineDrawer _lineDrawer;
        protected override void ClickAction()
        {
           _lineDrawer.Clear(); 
        }
    }
}
