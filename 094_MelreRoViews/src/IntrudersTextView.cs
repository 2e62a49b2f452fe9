/*
 * Shows the intruder tally for the enclosing IntrudersCounter as found/total, or "?" while the
 * config does not allow the clue at the current step, and tints the text to match. Each change of
 * the found count or of the step calls RefreshView. RefreshView sets the text and then the color.
 * Both use the same clue check.
 */
using MelreRo;
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace MelreRo.Views
{
    public class IntrudersTextView : BasicText
    {
        [SerializeField] private IntReactiveVariable _step;
        [SerializeField] private GameConfig _config;
        [SerializeField] private Color _noIntruderColor;
        [SerializeField] private Color _completedColor;

        private IntrudersCounter _intrudersCounter;
        
        private void Start()
        {
            // Cached for GetText and GetTextColor; the subscriptions below redraw whenever the
            // found count or the step changes.
            _intrudersCounter = GetComponentInParent<IntrudersCounter>();
            
            GetComponentInParent<IntrudersCounter>()
                .CurrentIntruders
                .Subscribe(_ => RefreshView())
                .AddTo(gameObject);

            _step.Property
                .Subscribe(_ => RefreshView())
                .AddTo(gameObject);
        }

        private void RefreshView()
        {
            // Text and color are always recomputed together, so they can't disagree after a step
            // change.
            SetText(GetText());
            SetColor(GetTextColor());
        }

        private string GetText()
        {
            if (!_config.CanDisplayIntruderClue(_step.Value))
            {
                return "?";
            }
            
            // For example, with 2 found out of 5 this gives "2/5".
            return $"{_intrudersCounter.CurrentIntruders.Value}/{_intrudersCounter.TotalIntruders}";
        }

        private Color GetTextColor()
        {
            if (!_config.CanDisplayIntruderClue(_step.Value))
            {
                return DefaultColor;
            }

            // This is checked before the completion test, so a level with no intruders shows 0/0
            // in _noIntruderColor rather than _completedColor.
            if (_intrudersCounter.TotalIntruders == 0)
            {
                return _noIntruderColor;
            }
            
            // All intruders found, for example 5/5, switches to _completedColor. Any lower count
            // keeps DefaultColor.
            if (_intrudersCounter.CurrentIntruders.Value == _intrudersCounter.TotalIntruders)
            {
                return _completedColor;
            }

            return DefaultColor;
        }
    }
}
