/*
 * Each multi-kana key is tinted by whether it is the one currently selected. Awake finds the key
 * on the same object and the shared kana data container in a parent, then subscribes to the
 * container's selected index. The subscription and OnEnable both pass the index to RefreshView,
 * which picks one of two colors. The container must exist in the parent chain before Awake runs.
 */
using InputSystemTools.Controls;
using InputSystemTools.VirtualKeyboards;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Japanese.VirtualKeyboards
{
    [RequireComponent(typeof(KeyboardMultiKanaKey))]
    public class KeyboardMultiKanaSelectedView : MonoBehaviour
    {
        [SerializeField]
        private GameColorApplier _buttonColorApplier = null;
        [SerializeField]
        private GameColor _selectedColor;
        [SerializeField]
        private GameColor _normalColor;


        private VirtualKeyboardKanaDataContainer _kanaKeyboardData;
        private KeyboardMultiKanaKey _kanaKey;



        private void Awake()
        {
            _kanaKey = GetComponent<KeyboardMultiKanaKey>();
            _kanaKeyboardData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();

            // A UniRx ReactiveProperty sends its current value on subscribe, so the color is set
            // here at once. AddTo ends the subscription when this object is destroyed.
            _kanaKeyboardData.MultiKanaKeySelectedIndex.
                Subscribe(OnSelectedIndexChanged).
                AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Re-applies the color from the current index whenever the key is enabled again.
            RefreshView(_kanaKeyboardData.MultiKanaKeySelectedIndex.Value);
        }

        private void RefreshView(int index)
        {
            // With selected index 2, only the key whose Index is 2 gets _selectedColor. The
            // container's no-selection value of -1 gives every other key _normalColor.
            GameColor color = index == _kanaKey.Index ? _selectedColor : _normalColor;
            _buttonColorApplier.OverrideColor(color);
        }

        private void OnSelectedIndexChanged(int index)
        {
            RefreshView(index);
        }
    }
}
