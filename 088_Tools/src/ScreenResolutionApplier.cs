/*
 * Applies the Resolution option, an index into Screen.resolutions, to the screen; this runs only
 * in standalone builds unless _onlyInStandalone is cleared.
 */
using UniRx;
using UnityEngine;

namespace Tools {
internal sealed class ScreenResolutionApplier : MonoBehaviour
{
    [SerializeField] private bool _onlyInStandalone = true;
    
    private void Start()
    {
        if(_onlyInStandalone && !Utils.IsStandalone()) return;
        DisplayOptions.Instance.Resolution.Property.Subscribe(OnResolutionOptionChanged).AddTo(gameObject);
    }
    
    private void OnResolutionOptionChanged(int index)
    {
        var resolutions = Screen.resolutions;
        // Out-of-range indices are ignored, including the -1 default used when the current
        // resolution is not listed; the current fullscreen state is kept.
        if (index >= 0 && index < resolutions.Length)
        {
            var resolution = resolutions[index];
            var width = resolution.width;
            var height = resolution.height;
            Screen.SetResolution(width, height, Screen.fullScreen);
        }
    }
}
}
