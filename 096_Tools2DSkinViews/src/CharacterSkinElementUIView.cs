/*
 * Shows one layer of a character skin as a UI Image, choosing the layer by this object's sibling
 * index among its siblings. Start watches the parent's skin container and switches to the newest
 * skin's change stream. Each skin change drops the old subscriptions, then binds the part's
 * colour, its element and, when a parent WalkAnimator exists, the walk direction and frame.
 * RefreshView draws the sprite for the current direction and frame, mirrors it when needed, and
 * remembers the pose so a later element swap redraws the same pose.
 */
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tools2D.Skin.Views
{
    [RequireComponent(typeof(Image))]
    public class CharacterSkinElementUIView : MonoBehaviour
    {
        private Image _image;
        private SkinElementData _skinElement;
        private bool _imageShouldBeHidden;
        private Direction2D _lastDirection;
        private int _lastFrame;
        /// <summary>
        /// Holds the subscriptions for the current skin part; it is replaced on every non-null skin
        /// change, because a disposed composite cannot take new subscriptions.
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();
        private WalkAnimator _walkAnimator;
        private RectTransform _rectTransform;

        private void Awake()
        {
            _walkAnimator = GetComponentInParent<WalkAnimator>();
            _image = GetComponent<Image>();
            _rectTransform = GetComponent<RectTransform>();
            // The image stays hidden until a skin part supplies a sprite, so nothing stale shows
            // before Start binds the data.
            Hide();
        }

        private void Start()
        {
            CharacterSkinDataContainer data = GetComponentInParent<CharacterSkinDataContainer>();
            // A null skin is passed straight through so the layer hides; otherwise StartWith emits
            // the current skin at once, and Switch keeps only the latest skin's stream alive.
            data.Property.Select(s => s == null ? Observable.Return(s) : s.OnCharacterSkinChanged.StartWith(data.Property.Value))
                .Switch().Subscribe(OnCharacterSkinChanged).AddTo(gameObject);
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private void OnCharacterSkinChanged(CharacterSkin skin)
        {
            // Drops the bindings to the previous skin part before binding the new one, so old
            // colour or frame updates cannot write to this image.
            Dispose();
            if (skin == null)
            {
                Hide();
                return;
            }

            // The sibling index doubles as the sort order: the third child, with index 2, shows
            // the part sorted at 2.
            CharacterSkinPart skinPart = skin.GetSkinBySortOrder(transform.GetSiblingIndex());
            if (skinPart == null)
            {
                Hide();
                return;
            }

            _disposable = new CompositeDisposable();
            ApplySkinColor(skinPart.GetColor());
            ApplyNewSkin(skinPart.GetSkin(), skin);
            skinPart.ColorChanged().Subscribe(ApplySkinColor).AddTo(_disposable);
            skinPart.SkinChanged().Subscribe(s => ApplyNewSkin(s, skin)).AddTo(_disposable);
            if (_walkAnimator)
            {
                // CombineLatest waits until both direction and frame have emitted, then redraws on
                // every change of either.
                _walkAnimator.DirectionProperty.CombineLatest(_walkAnimator.FrameProperty,
                        (direction, frame) => (direction, frame))
                    .Subscribe(tuple => { RefreshView(tuple.direction, tuple.frame); }).AddTo(_disposable);
            }
            else
            {
                // With no animator the layer shows a fixed pose: facing down, frame 0.
                RefreshView(Direction2D.Down, 0);
            }
        }

        private void Dispose()
        {
            _disposable.Dispose();
        }

        private void Hide()
        {
            _image.enabled = false;
        }

        private void ApplySkinColor(Color color)
        {
            _image.color = color;
        }

        private void ApplyNewSkin(SkinElementData skinElement, CharacterSkin characterSkin)
        {
            if (skinElement == null)
            {
                _skinElement = null;
                Hide();
                return;
            }

            _skinElement = skinElement;
            // An empty element, or one the skin says to hide, keeps its sprite assigned but leaves
            // the image disabled.
            _imageShouldBeHidden = skinElement.IsEmpty() || characterSkin.ShouldBeHidden(skinElement);
            RefreshView(_lastDirection, _lastFrame);
        }

        private void RefreshView(Direction2D direction, int frame)
        {
            // Nothing is drawn while no skin element is applied.
            if (_skinElement == null)
            {
                return;
            }

            Sprite sprite = _skinElement.GetSprite(direction, frame);
            _image.sprite = sprite;
            _image.enabled = sprite != null && !_imageShouldBeHidden;
            // An x scale of -1 mirrors the sprite horizontally for directions the element draws
            // flipped.
            _rectTransform.localScale = new Vector3(_skinElement.ShouldFlip(direction) ? -1 : 1, 1, 1);
            _lastDirection = direction;
            _lastFrame = frame;
        }
    }
}
