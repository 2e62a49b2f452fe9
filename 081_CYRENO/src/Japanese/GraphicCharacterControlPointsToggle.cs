/*
 * Mirrors a Toggle onto the shared JapaneseCharacterDrawer's control point display. Awake applies
 * the toggle's current state once, then forwards every later value change until the GameObject is
 * destroyed.
 */
using Japanese;
using JapaneseCalligraphy;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Japanese
{
    [RequireComponent(typeof(Toggle))]
    public class GraphicCharacterControlPointsToggle : MonoBehaviour
    {
        private void Awake()
        {
            var toggle = GetComponent<Toggle>();
            ShowControlPoints(toggle.isOn);
            toggle.onValueChanged.AsObservable().Subscribe(ShowControlPoints).AddTo(gameObject);
        }

        private void ShowControlPoints(bool show) => SingletonFromAsset<JapaneseCharacterDrawer>.Instance.ShowControlPoints(show);
    }
}
