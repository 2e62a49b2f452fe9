/*
 * Shows one layer of a character's skin on a UI Image, choosing the layer by this object's sibling
 * index. Start follows the parent container's current skin and its change stream. Each skin change
 * drops the previous part's subscriptions and subscribes again to that part's color, its sprite
 * and the walk animator's pose. RefreshView draws the sprite for a direction and frame and mirrors
 * it when needed. It stores that pose so a later sprite swap redraws in the same pose.
 */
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
        /// <summary>
        /// True when the element is empty or the skin hides it; this keeps the image off even when
        /// a sprite exists.
        /// </summary>
        private bool _imageShouldBeHidden;

        /// <summary>
        /// Last drawn pose, reused by ApplyNewSkin so a swapped element appears in the current
        /// pose.
        /// </summary>
        private Direction2D _lastDirection;
        private int _lastFrame;

        private WalkAnimator _walkAnimator;
        private RectTransform _rectTransform;

        private void Awake()
        {
            _walkAnimator = GetComponentInParent<WalkAnimator>();
            _image = GetComponent<Image>();
            _rectTransform = GetComponent<RectTransform>();
            // The image stays invisible until a skin with a matching part arrives.
            Hide();
        }
        private void Start()
        {
            var data = GetComponentInParent<CharacterSkinDataContainer>();

            // Switch drops the old skin's change stream whenever the container gets a new skin; a
            // null skin emits a single null so the view hides.
            data.Property
                .Select(s => s == null ? Observable.Return<CharacterSkin>(null) : s.OnCharacterSkinChanged.StartWith(data.Property.Value))
                .Switch()
                .Subscribe(OnCharacterSkinChanged)
                .AddTo(gameObject);
        }
        private void OnDestroy() => Dispose();
        private void OnCharacterSkinChanged(CharacterSkin skin)
        {
            // Stops the previous part's color, sprite and pose subscriptions so they no longer
            // write to this image.
            Dispose();

            if (skin == null)
            {
                Hide();
                return;
            }

            // The sibling index is the sort order, so reordering child objects changes which part
            // this view shows.
            var part = skin.GetSkinBySortOrder(transform.GetSiblingIndex());
            if (part == null)
            {
                Hide();
                return;
            }

            // A disposed CompositeDisposable disposes anything added later at once, so each skin
            // needs a fresh one.
            _disposable = new CompositeDisposable();

            ApplySkinColor(part.GetColor());
            ApplyNewSkin(part.GetSkin(), skin);

            part.ColorChanged().Subscribe(ApplySkinColor)
                .AddTo(_disposable);

            part.SkinChanged().Subscribe(s =>
                {
                    ApplyNewSkin(s, skin);
                })
                .AddTo(_disposable);

            if (_walkAnimator)
            {
                _walkAnimator.DirectionProperty
                    .CombineLatest(_walkAnimator.FrameProperty, (direction, frame) => (direction, frame))
                    .Subscribe(tuple => RefreshView(tuple.direction, tuple.frame))
                    .AddTo(_disposable);
            }
            else
            {
                // With no walk animator the part is drawn once, facing right at frame 0.
                RefreshView(Direction2D.Right, 0);
            }
        }

        private CompositeDisposable _disposable = new CompositeDisposable();
        private void Dispose()
        {
            _disposable.Dispose();
        }
        private void Hide() => _image.enabled = false;
        private void ApplySkinColor(Color color) => _image.color = color;
        private void ApplyNewSkin(SkinElementData skinElement, CharacterSkin characterSkin)
        {
            if (skinElement == null)
            {
                _skinElement = null;
                Hide();
                return;
            }

            _skinElement = skinElement;
            _imageShouldBeHidden = skinElement.IsEmpty() || characterSkin.ShouldBeHidden(skinElement);

            RefreshView(_lastDirection, _lastFrame);
        }
        private void RefreshView(Direction2D direction, int frame)
        {
            if (_skinElement == null)
                return;

            var sprite = _skinElement.GetSprite(direction, frame);
            _image.sprite = sprite;

            _image.enabled = sprite != null && !_imageShouldBeHidden;

            // A scale of -1 on x mirrors the image horizontally around its pivot.
            _rectTransform.localScale = new Vector3(_skinElement.ShouldFlip(direction) ? -1 : 1, 1, 1);


            _lastDirection = direction;
            _lastFrame = frame;
        }
    }
}
