/*
 * Drives text animations on a TMP_Text. On each text change it expands styles, records the anim
 * ranges and displays the text with the animation tags removed. Text comes from the ITextApplier's
 * TextProperty, or is read once from the current text when there is no applier. Every LateUpdate
 * it applies the active animations to their ranges. Animations with a positive DurationSec are
 * timed from when their last character shows and dropped after that duration. They are also paused
 * once that duration has passed since typing ended, or since the text was set when there is no
 * typer. The text subscription sits in a SerialDisposable, replaced on enable and disposed on
 * disable.
 */
using System.Collections.Generic;
using Tools;
using UniRx;
using UnityEngine;

namespace TextTools
{
    /// <summary>
    /// First slow typer, than text animator
    /// </summary>
    [RequireComponent(typeof(TMPro.TMP_Text))]
    public class TextAnimator : MonoBehaviour
    {
        [SerializeField] private TextAnimationLibrary _animationLibrary;
        [SerializeField] private bool _disableAnimation;

        private TMPro.TMP_Text _text;
        private ITextApplier _textApplier;
        private TextTyper _textTyper;
        /// <summary>
        /// Time the typer last finished a page. It is only updated when a typer is present.
        /// </summary>
        private float _endTypingTime = 0f;
        private float _setTextTime = 0f;
        private bool _hasTyper;

        private readonly List<TextAnimationPositionInfo> _currentAnimations = new();
        /// <summary>
        /// Keyed by the record's value, so each range and animation pair gets one start time.
        /// </summary>
        private readonly Dictionary<TextAnimationPositionInfo, float> _animationStartTimeDict = new();
        private readonly SerialDisposable _disposable = new();

        private void Awake()
        {
            _text = GetComponent<TMPro.TMP_Text>();

            _textApplier = GetComponent<ITextApplier>();
            // Only a TextTyper applier enables typing-based timing; any other applier just
            // supplies text.
            if (_textApplier is TextTyper typer)
            {
                _hasTyper = true;
                _textTyper = typer;
            }
            
            _disposable.AddTo(gameObject);
        }

        private void Start()
        {
            if (_hasTyper)
            {
                _textTyper.OnPageTyped
                    .Subscribe(_ => OnPageTyped())
                    .AddTo(gameObject);
            }
        }

        private void OnEnable()
        {
            if (_textApplier != null)
            {
                // Assigning Disposable disposes the subscription it replaces.
                _disposable.Disposable = _textApplier.TextProperty.Subscribe(RefreshAnimations);
            }
            else
            {
                RefreshAnimations(_text.text);
            }
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
        
        private void RefreshAnimations(string text)
        {
            // Clearing before the empty check means empty or null text leaves no stale animations.
            _currentAnimations.Clear();
            _animationStartTimeDict.Clear();
            if (string.IsNullOrEmpty(text)) return;

            _text.ForceMeshUpdate();
            var withReplacedStyles = text.ReplaceStyles(_text.styleSheet);
            // Ranges are computed on the style-replaced text, the same text whose animation tags
            // are then removed for display.
            _currentAnimations.AddRange(TextAnimationUtils.GetAnimationInfo(
                withReplacedStyles,
                _animationLibrary));
            _text.text = withReplacedStyles.RemoveAnimationBalises();
            
            // Rebuilds the mesh so textInfo matches the newly set text before LateUpdate animates
            // it.
            _text.ForceMeshUpdate();
            _setTextTime = Time.time;
        }

        private void LateUpdate()
        {
            if (_disableAnimation) return;
            if (_currentAnimations.IsNullOrEmpty()) return;
            if (TextAnimationOptions.Instance.TextAnimationDisabled.Value) return;
            // Rebuilding the mesh resets vertices to their rest positions. Without it, offsets
            // that animations add to vertices would accumulate across frames. The rebuild is
            // skipped when the typer reports its mesh already updated.
            if (!_textTyper || !_textTyper.IsMeshUpdated)
            {
                _text.ForceMeshUpdate();
            }
            
            // For example, with DurationSec 2 and a start time of 10, the range is dropped from
            // the active list once Time.time exceeds 12. Its start time stays in the dictionary.
            foreach (var entry in _animationStartTimeDict)
            {
                if (Time.time - entry.Value > entry.Key.Animation.DurationSec)
                {
                    _currentAnimations.Remove(entry.Key);
                }
            }

            foreach (var animationInfo in _currentAnimations)
            {
                // Paused animations skip drawing but still get their start time recorded below.
                if (!ShouldAnimationBePaused(animationInfo.Animation))
                {
                    _text.Animate(
                        animationInfo.Animation,
                        animationInfo.FirstCharIndex,
                        animationInfo.LastCharIndex);
                }
                // A start time is stamped once, for positive durations only, when the last
                // character or the one before it has a visible mesh, meaning the range has been
                // typed out.
                if (animationInfo.Animation.DurationSec > 0 && !_animationStartTimeDict.ContainsKey(animationInfo))
                {
                    if (_text.IsCharacterMeshVisible(animationInfo.LastCharIndex - 1) ||
                        _text.IsCharacterMeshVisible(animationInfo.LastCharIndex))
                    {
                        _animationStartTimeDict[animationInfo] = Time.time;
                    }
                }
            }
        }

        /// <summary>
        /// Only positive durations can pause. For example, with DurationSec 1 and a page typed at
        /// time 5, the animation pauses after time 6 once the typer is idle.
        /// </summary>
        private bool ShouldAnimationBePaused(TextAnimationData animationData)
        {
            if (animationData.DurationSec > 0)
            {
                if (_hasTyper && !_textTyper.IsTyping && (Time.time - _endTypingTime) > animationData.DurationSec)
                {
                    return true;
                }

                if (!_hasTyper && (Time.time - _setTextTime) > animationData.DurationSec)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps the end of typing, which ShouldAnimationBePaused measures against.
        /// </summary>
        private void OnPageTyped()
        {
            _endTypingTime = Time.time;
        }
    }
}
