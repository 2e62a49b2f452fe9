/*
 * Counts frames over short windows and writes the rounded-down rate to the text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TextTools.Views
{
    internal sealed class FPSView : BasicText
    {
        private const float UpdateRateSeconds = 4.0F;

        private int _frameCount = 0;

        private float _dt = 0.0F;

        private float _fps;

        private void Update()
        {
            _frameCount++;
            _dt += Time.unscaledDeltaTime;
            // Window is 1.0 / 4.0 = 0.25 s: 15 frames in 0.26 s shows 57, carrying 0.01 s.
            if (_dt > 1.0 / UpdateRateSeconds)
            {
                _fps = _frameCount / _dt;
                _frameCount = 0;
                _dt -= 1.0f / UpdateRateSeconds;
            }

            SetText(((int)_fps).ToString());
        }
    }
}
