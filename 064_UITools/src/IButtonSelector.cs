/*
 * Contract for anything that can be told to select a given UI button.
 */
#nullable enable
using UnityEngine.UI;

namespace UITools
{
    public interface IButtonSelector
    {
        void Select(Button button);
    }
}
