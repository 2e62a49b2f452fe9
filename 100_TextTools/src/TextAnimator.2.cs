/*
 * Animates the <anim> ranges of a TMP_Text each frame. It tracks text changes through the
 * ITextApplier's TextProperty if there is one; otherwise it reads the current text once on enable.
 * On each change it expands styles, records the ranges and sets the text without animation markup.
 * LateUpdate then animates each range, and finite animations expire once their duration has passed
 * after their last character appears.
 */
using System.Collections.Generic;
using Tools;
using TMPro;
using UniRx;
using UnityEngine;

namespace TextTools {
    [RequireComponent(typeof(TMP_Text))]
    public class TextAnimator : MonoBehaviour {
        [SerializeField] private TextAnimationLibrary _animationLibrary;
        [SerializeField] private bool _disableAnimation = false;
        
        private readonly List<TextAnimationPositionInfo> _currentAnimations = new List<TextAnimationPositionInfo>();
        
        /// <summary>
        /// Start time of each finite range, taken when its end first becomes visible. Entries stay
        /// after the range expires, so it is never timed again.
        /// </summary>
        private readonly Dictionary<TextAnimationPositionInfo, float> _animationStartTimeDict = new Dictionary<TextAnimationPositionInfo, float>();
        
        private TMP_Text _text;
        private ITextApplier _textApplier;
        private TextTyper _textTyper;
        private float _endTypingTime;
        private float _setTextTime;
        private bool _hasTyper;
        
        /// <summary>
        /// Holds at most one TextProperty subscription, and assigning a new one disposes the
        /// previous one.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake() {
            _text = GetComponent<TMP_Text>();
            _textApplier = GetComponent<ITextApplier>();
            if ( _textApplier is TextTyper typer) {
                _hasTyper = true;
                _textTyper = typer;
            }
    
            _disposable.AddTo(gameObject);
        }

        private void Start() {
            if (_hasTyper)
                _textTyper.OnPageTyped
                    .Subscribe(_ => OnPageTyped())
                    .AddTo(gameObject);
        }
        
        private void OnEnable() {
            if (_textApplier != null)
                _disposable.Disposable = _textApplier.TextProperty.Subscribe(RefreshAnimations);
            else
                RefreshAnimations(_text.text);
        }
        
        private void OnDisable() {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshAnimations(string text) {
            _currentAnimations.Clear();
            _animationStartTimeDict.Clear();
            
            if (string.IsNullOrEmpty(text))
                return;
            
            _text.ForceMeshUpdate();
            // Ranges and displayed text both come from this style-replaced string, so the indexes
            // refer to the text actually shown.
            var replaced = text.ReplaceStyles(_text.styleSheet);
            
            _currentAnimations.AddRange(TextAnimationUtils.GetAnimationInfo(replaced, _animationLibrary));
            _text.text = TextAnimationUtils.RemoveAnimationBalises(replaced);
            // Rebuilds the mesh right away so textInfo matches the new text before LateUpdate
            // indexes into it.
            _text.ForceMeshUpdate();
            _setTextTime = Time.time;
        }
        
        private void LateUpdate() {
            if (_disableAnimation) return;
            if (_currentAnimations.IsNullOrEmpty()) return;
            if (TextAnimationOptions.Instance.TextAnimationDisabled.Value) return;
            
            // Without a typer, or when the typer hasn't rebuilt the mesh, the mesh is regenerated
            // so each frame's animation starts from freshly generated vertices.
            if (_textTyper == null || !_textTyper.IsMeshUpdated) {
                _text.ForceMeshUpdate();
            }
            
            foreach (var itemsAnimationStartTime in _animationStartTimeDict) {
                // For example, with DurationSec 2 and a start time of 10, the range is dropped on
                // the first frame after 12.
                if (Time.time - itemsAnimationStartTime.Value > itemsAnimationStartTime.Key.Animation.DurationSec) {
                    _currentAnimations.Remove(itemsAnimationStartTime.Key);
                }
            }
            
            foreach (var posInfo in _currentAnimations) {
                if (!ShouldAnimationBePaused(posInfo.Animation))
                    _text.Animate(posInfo.Animation, posInfo.FirstCharIndex, posInfo.LastCharIndex);

                // Only finite animations are timed, and only once. The clock starts when either of
                // the range's last two characters has a visible mesh.
                if (posInfo.Animation.DurationSec > 0 && !_animationStartTimeDict.ContainsKey(posInfo)) {
                    if (_text.IsCharacterMeshVisible(posInfo.LastCharIndex - 1) ||
                        _text.IsCharacterMeshVisible(posInfo.LastCharIndex))
                        _animationStartTimeDict[posInfo] = Time.time;
                }
            }
        }

        private bool ShouldAnimationBePaused(TextAnimationData animationData) {
            if (animationData.DurationSec > 0) {
                // With a typer, a finite animation freezes once typing has been stopped for longer
                // than its duration. Without a typer, it freezes once that much time has passed
                // since the text was set.
                if (_hasTyper && !_textTyper.IsTyping && Time.time - _endTypingTime > animationData.DurationSec) {
                    return true;
                }

                if (!_hasTyper && Time.time - _setTextTime > animationData.DurationSec) {
                    return true;
                }
            }

            return false;
        }
        
        private void OnPageTyped() {
            _endTypingTime = Time.time;
        }
    }
}
