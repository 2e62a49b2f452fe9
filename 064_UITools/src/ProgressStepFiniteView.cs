/*
 * Shows a step count as sprites from _progressSprites: SetValue picks the foreground sprite by
 * index and SetMax the background sprite. Both are capped at MaxValueAllowed, which is one below
 * _progressSprites.N.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    public class ProgressStepFiniteView : MonoBehaviour
    {
        [SerializeField]
        private MultipleSpritesData _progressSprites;

        [SerializeField]
        private Image _image;
        [SerializeField]
        private Image _backgroundImage;

        public int MaxValueAllowed => _progressSprites.N - 1;

        public void SetMax(int max)
        {
            // Unlike SetValue, an out-of-range max is ignored rather than clamped, so the old
            // background stays.
            if (max > MaxValueAllowed)
                return;

            _backgroundImage.sprite = _progressSprites.GetSprite(max);
        }

        public void SetValue(int value)
        {
            value = Mathf.Min(value, MaxValueAllowed);
            _image.sprite = _progressSprites.GetSprite(value);
        }
    }
}
