/*
 * Types a TextMeshPro text character by character and page by page, and reports progress through
 * reactive properties and observables. Type stores the text, picks the reveal animation and the
 * speed, then starts TypeCharactersRoutine. Each frame that routine works out how many characters
 * are revealed, runs the animation on every visible character's mesh and holds at pause positions.
 * FinishPageTyping ends a page: it stops the routine, shows the whole page and raises the page and
 * full-text events. Presses, TextTypingTouchFinisher and FinishTypeOrGoToNextPage either finish
 * the page being typed or start typing the next one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TextTools
{
    [RequireComponent(typeof(TMPro.TMP_Text))]
    public class TextTyper : MonoBehaviour, IPointerDownHandler, ITextApplier
    {
        /// <summary>
        /// Base seconds between two characters appearing, divided by the speed multiplier, so 0.05
        /// at speed 2 gives 0.025.
        /// </summary>
        [SerializeField] private float _deltaBewteenTwoCharactersInSec = 0.05f;
        private readonly Subject<string> _onStartTyping = new Subject<string>();
        private readonly Subject<int> _onPageTyped = new Subject<int>();
        private readonly Subject<Unit> _onFullTextTyped = new Subject<Unit>();
        public IObservable<string> OnStartTyping => _onStartTyping;
        public IObservable<int> OnPageTyped => _onPageTyped;
        public IObservable<Unit> OnFullTextTyped => _onFullTextTyped;
        
        /// <summary>
        /// Set only when FinishPageTyping ends the last page; cleared when a page starts typing,
        /// when a previous page is shown or when content is reset.
        /// </summary>
        public bool IsFullyTyped { get; private set; } = false;
        
        private readonly ReactiveProperty<bool> _isTypingProperty = new ReactiveProperty<bool>();
        /// <summary>
        /// True while the routine holds at a pause position; cleared when the pause ends, the page
        /// finishes or typing stops.
        /// </summary>
        private readonly ReactiveProperty<bool> _isTypingPaused = new ReactiveProperty<bool>();
        
        public bool IsTyping => _isTypingProperty.Value;
        public bool IsFirstPage => _text.IsFirstPage();
        public bool IsLastPage => _text.IsLastPage();
        public IReadOnlyReactiveProperty<bool> IsTypingProperty => _isTypingProperty;
        public IReadOnlyReactiveProperty<bool> IsTypingPaused => _isTypingPaused;
        public bool IsMeshUpdated => _isMeshUpdated;

        /// <summary>
        /// Switch that callers clear to type a text as given, without translation or formatting.
        /// Typing has no such step, so the text is always typed as given.
        /// </summary>
        public bool UseTextTranslators { get; set; } = true;

        private TMPro.TMP_Text _text;
        /// <summary>
        /// Fetched on first use and cached in _text, which other members read directly, so they
        /// rely on this getter having run first.
        /// </summary>
        public TMPro.TMP_Text Text
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<TMPro.TMP_Text>();
                }
            
                return _text;
            }
        }
        [SerializeField] private bool _instantTyping;
        [SerializeField, Header("Optional"), Tooltip("If not set, will do a basic reveal animation.")]
        private TextTyperAnimation _animation;

        /// <summary>
        /// When set, presses inside this text's rect only finish a page being typed and never
        /// advance to the next page.
        /// </summary>
        [SerializeField] private bool _preventGoToNextPageIfActionIsInTextArea;

        public IReadOnlyReactiveProperty<string> TextProperty => _textProperty;
        private RectTransform _rectTransform;

        /// <summary>
        /// Speed for the current text, fixed by Type and reused when later pages start typing.
        /// </summary>
        private float _currentSpeed = 1;
        
        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Sets the text, notifies TextProperty even if the text is unchanged, and types from the
        /// first page, or from the last page when startFromLastPage is set.
        /// </summary>
        public void Type(string text, bool skipAnimation = false, bool startFromLastPage = false, float speedMultiplier = 1, float delaySec = 0)
        {
            // Uses the configured asset unless the global option disables text animation, and
            // falls back to the plain alpha reveal otherwise.
            _currentTyperAnimation = _animation != null && !TextAnimationOptions.Instance.TextAnimationDisabled.Value ? _animation : new DefaultTextTyperAnimation();
            _currentSpeed = speedMultiplier * TextSpeedOptions.Instance.TextSpeedMultiplier;
            
            Text.SetText(text);
            _textProperty.SetValueAndForceNotify(text);

            // Null or empty text skips the routine and ends at once, so the page event, and the
            // full-text event when IsLastPage holds, still fire.
            if (text.IsNullOrEmpty())
            {
                FinishPageTyping();
                return;
            }
            // Coroutines cannot start on an inactive object, so in that case the text is only set.
            if(!gameObject.activeInHierarchy) return;

            _text.pageToDisplay = 1;
            StartTypeRoutine(skipAnimation, startFromLastPage, delaySec);
        }

        public void TypeCurrentText()
        {
            Type(Text.text);
        }

        private void StartTypeRoutine(bool skipAnimation = false, bool startFromLastPage = false, float delaySec = 0)
        {
            IsFullyTyped = false;
            // OnStartTyping carries the whole stored text, even when a later page starts.
            _onStartTyping.OnNext(_textProperty.Value);
            // Running coroutines are stopped first, so only one typing routine drives the mesh.
            StopAllCoroutines();
            StartCoroutine(TypeCharactersRoutine(skipAnimation, startFromLastPage, _currentSpeed, delaySec));
        }

        public void ResetContent()
        {
            Text.text = "";
            _textProperty.Value = "";
            _text.pageToDisplay = 1;
            IsFullyTyped = false;
        }

        /// <summary>
        /// Stops the typing routine where it is and leaves the typer idle, without page or
        /// full-text events.
        /// </summary>
        public void StopText()
        {
            StopAllCoroutines();
            _isTypingPaused.Value = false;
            _isTypingProperty.Value = false;
        }

        private void FinishType()
        {
            FinishPageTyping();
        }

        private void OnEnable()
        {
            // Deactivating the object stops its coroutines while _isTypingProperty stays true, so
            // on re-enable the current page is typed again from its start with default arguments.
            if (IsTyping)
                StartTypeRoutine();
        }

        private ITextTyperAnimation _currentTyperAnimation;

        /// <summary>
        /// Raised by the typing loop on every frame in which it rewrites the mesh.
        /// </summary>
        private bool _isMeshUpdated;
        private bool _isMeshUpdatedLastFrame;
        
        private void Update()
        {
            // Two-step reset: the first Update that finds the flag set marks it, and the next
            // Update clears it, so readers see it for at least that frame.
            if (_isMeshUpdatedLastFrame)
            {
                _isMeshUpdated = false;
                _isMeshUpdatedLastFrame = false;
            }

            if (_isMeshUpdated)
            {
                _isMeshUpdatedLastFrame = true;
            }
        }

        /// <summary>
        /// Pause seconds owed before a character: the number of pauses strictly before visibleIndex
        /// times the pause length, so pauses at 3 and 7 with 1 s pauses give 1 s for index 5.
        /// </summary>
        float GetPauseDeltaT(int visibleIndex, float pauseDurationSec, List<int> pauseIndexes)
        {
            return pauseIndexes.Count(i => i < visibleIndex) * pauseDurationSec;
        }

        /// <summary>
        /// Visible-character count per page index, summed to offset pause positions on later pages.
        /// Sized for ten pages and grown when a text has more.
        /// </summary>
        private int[] _visibleCharactersPerPage = new int[10];
        private readonly ReactiveProperty<string> _textProperty = new ReactiveProperty<string>();

        IEnumerator TypeCharactersRoutine(bool skipAnimation = false, bool startFromLastPage = false, float speedMultiplier = 1f, float delaySec = 0)
        {
            _isTypingProperty.Value = true;
            // Hides everything and waits a frame so TextMeshPro lays out the pages before page
            // counts and indices are read.
            _text.maxVisibleCharacters = 0;
            yield return null;

            if (startFromLastPage)
            {
                _text.pageToDisplay = _text.TotalPages();
                yield return null;
            }

            if (skipAnimation || _instantTyping)
            {
                FinishPageTyping();
                yield break;
            }
            
            if (delaySec > 0)
                yield return new WaitForSeconds(delaySec);
            
            // Limits the mesh to this page's characters, so the visible count below covers only
            // this page.
            _text.maxVisibleCharacters = GetMaxVisibleCharacters();
            _text.ForceMeshUpdate();

            int currentVisibleCharacters = 0;
            int visibleCharCount = _text.GetVisibleCharacterCount();
            
            // The array grows when the current page index reaches its length.
            if (_text.CurrentPageIndex() >= _visibleCharactersPerPage.Length)
                Array.Resize(ref _visibleCharactersPerPage, _text.CurrentPageIndex() + 1);
            _visibleCharactersPerPage[_text.CurrentPageIndex()] = visibleCharCount;
            float delayPerChar = _deltaBewteenTwoCharactersInSec / speedMultiplier;
            float startTime = Time.unscaledTime;
            // One character's animation length: the per-character delay times the animation's
            // multiplier, which is 1 for the default reveal.
            float characterAppearAnimationDuration = delayPerChar * _currentTyperAnimation.CharacterAnimationDurationMultiplier;
            // End time without pauses: the last character starts at delayPerChar times the count
            // and then animates once more, so 20 characters at 0.05 s with multiplier 3 end 1.15 s
            // after start.
            float endTime = startTime + delayPerChar * visibleCharCount + characterAppearAnimationDuration;

            int previousPagesVisibleChars = 0;
            
            for (int i = 0; i < _text.CurrentPageIndex(); ++i)
            {
                previousPagesVisibleChars += _visibleCharactersPerPage[i];
            }
            
            // Pause positions are offset by the stored counts of earlier pages. The set loses each
            // position once it fires, while the list copy keeps them all for timing offsets.
            HashSet<int> pauseIndexes = TextAnimationUtils.GetPausePositionsIndexes(_textProperty.Value, -previousPagesVisibleChars);
            List<int> pauseIndexesCache = pauseIndexes.ToList();
            bool isPause = false;
            _isTypingPaused.Value = false;
            float pauseEndTime = 0;
            float spentPauseTimeContinuous = 0;
            float lastTimeDuringPause = 0;
            
            // The end is pushed back by the pause time actually spent.
            while (Time.unscaledTime < endTime + spentPauseTimeContinuous)
            {
                _text.ForceMeshUpdate();
                _isMeshUpdated = true;

                // A pause ends on the first frame past its end time, and a new one starts when the
                // revealed count lands exactly on a pending position.
                if (isPause && Time.unscaledTime >= pauseEndTime)
                {
                    isPause = false;
                    _isTypingPaused.Value = false;
                }
                else if (!isPause && pauseIndexes.Contains(currentVisibleCharacters))
                {
                    isPause = true;
                    _isTypingPaused.Value = true;
                    pauseEndTime = Time.unscaledTime + _currentTyperAnimation.PauseDurationSec;
                    // Removed so that position does not pause again once typing moves on.
                    pauseIndexes.Remove(currentVisibleCharacters);
                    lastTimeDuringPause = Time.unscaledTime;
                }

                if(isPause)
                {
                    // Adds the real time elapsed since the previous paused frame, so frame rate
                    // does not change the pause length.
                    spentPauseTimeContinuous += Time.unscaledTime - lastTimeDuringPause;
                    lastTimeDuringPause = Time.unscaledTime;
                }

                var textInfo = _text.textInfo;
                int visibleIndex = 0;
                
                for (int i = 0; i < _text.textInfo.characterCount; ++i)
                {
                    var charInfo = _text.textInfo.characterInfo[i];

                    // Characters without a quad, such as spaces, are skipped and do not advance
                    // visibleIndex.
                    if (!charInfo.isVisible) continue;

                    var meshIndex = charInfo.materialReferenceIndex;
                    var vertices = textInfo.meshInfo[meshIndex].vertices;
                    var colors = textInfo.meshInfo[meshIndex].colors32;
                    // t runs from 0 to 1 over one animation length after the character's start;
                    // with 0.05 s spacing, a 0.15 s length and no pauses, index 2 at 0.175 s gives
                    // (0.175 − 0.1) / 0.15 = 0.5.
                    var t = Mathf.Clamp01((Time.unscaledTime - delayPerChar * visibleIndex - startTime - GetPauseDeltaT(visibleIndex, _currentTyperAnimation.PauseDurationSec, pauseIndexesCache)) / characterAppearAnimationDuration); 
                    
                    _currentTyperAnimation.Animation(visibleIndex, currentVisibleCharacters, t, vertices, colors, charInfo);
                    
                    int underlineVertexIndex = charInfo.underlineVertexIndex;
                    Color32[] vertexColors = textInfo.meshInfo[charInfo.materialReferenceIndex].colors32;

                    // The underline quad uses 12 color entries from underlineVertexIndex; they are
                    // shown or hidden with their character, and indices outside the array are
                    // skipped.
                    if (underlineVertexIndex > 0 && underlineVertexIndex < colors.Length)
                    {
                        for (int j = 0; j < 12; j++)
                        {
                            var initialColor = vertexColors[underlineVertexIndex + j];
                            vertexColors[underlineVertexIndex + j] = initialColor.ChangeAlpha(visibleIndex <= currentVisibleCharacters ? (byte)255 : (byte)0);
                        }
                    }

                    ++visibleIndex;
                }
                
                // Pushes the edited vertices and colors to the rendered mesh.
                _text.RefreshMeshGraphicData(); 
                
                yield return null;

                // While paused the count does not advance, so typing resumes where it stopped.
                if (!isPause)
                {
                    // Elapsed time minus pause time over the delay, rounded up: 0.12 s at 0.05 s
                    // gives 3, or 2 if a pending pause sits at 2.
                    int nextVisibleCharacters = (int)Math.Ceiling((Time.unscaledTime - startTime - spentPauseTimeContinuous) / delayPerChar);
                    // Stops at the first pending pause position so it is not skipped.
                    foreach (int pauseIndex in pauseIndexes)
                    {
                        if (pauseIndex >= currentVisibleCharacters && pauseIndex < nextVisibleCharacters)
                            nextVisibleCharacters = pauseIndex;
                    }
                    currentVisibleCharacters = nextVisibleCharacters;
                }
            }

            FinishPageTyping();
        }

        private void FinishPageTyping()
        {
            _isTypingPaused.Value = false;
            _isTypingProperty.Value = false;
            // This also ends the typing routine when a press finishes the page early.
            StopAllCoroutines();
            _text.maxVisibleCharacters = GetMaxVisibleCharacters();
            _text.ForceMeshUpdate();
            _onPageTyped.OnNext(_text.CurrentPage());

            if (_text.IsLastPage())
            {
                IsFullyTyped = true;
                _onFullTextTyped.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// While typing, this completes the current page; otherwise it shows the next page and
        /// types it.
        /// </summary>
        void GoToNextPageOrFinishTyping()
        {
            if (IsTyping)
            {
                FinishType();
            }
            else if (_text.CurrentPage() <= _text.TotalPages())
            {
                _text.pageToDisplay++;
                StartTypeRoutine(false, false);
            }
        }

        public bool ReturnToPreviousPage(bool withTyping = false)
        {
            // Returns false and does nothing on the first page.
            if (IsFirstPage) return false;

            Text.pageToDisplay--;

            if (withTyping)
            {
                StartTypeRoutine(false, false);
            }
            else
            {
                // Without typing, the previous page appears complete, and the start and page
                // events fire as if it had been typed.
                IsFullyTyped = false;
                _onStartTyping.OnNext(_textProperty.Value);
                FinishPageTyping();
            }

            return true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            var isTouchingTheTextArea = IsTouchingTheTextArea(eventData);
            
            // Presses outside this text's rect are ignored.
            if(!isTouchingTheTextArea) return;
            
            if (!IsTyping && _preventGoToNextPageIfActionIsInTextArea && isTouchingTheTextArea)
                return;

            FinishTypeOrGoToNextPage();
        }

        public void FinishTypeOrGoToNextPage()
        {
            // A fully typed text ignores further requests.
            if(IsFullyTyped) return;
            
            // Before the last page a request either completes the typing or advances; on the last
            // page it can only complete.
            if (Text.CurrentPage() < Text.TotalPages())
            {
                GoToNextPageOrFinishTyping();
            }
            else
            {
                FinishType();
            }
        }

        bool IsTouchingTheTextArea(PointerEventData eventData)
        {
            // Converts the press into the rect's local space through the press camera; the press
            // counts only if that succeeds and the point lies inside the rect.
            var hit = RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position, eventData.pressEventCamera, out var localPosition);
            return hit && _rectTransform.rect.Contains(localPosition);
        }

        int GetMaxVisibleCharacters()
        {
            // Counts from the start of the text, so a page ending at character index 41 gives a
            // limit of 42.
            return _text.HasOnlyOnePage() ? Text.textInfo.characterCount : _text.CurrentPageInfo().lastCharacterIndex + 1;
        }
    }
}
