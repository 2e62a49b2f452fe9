/*
 * Draws one skin part on a SpriteRenderer, choosing the part by this object's sibling index. It
 * follows the CharacterSkin held by the nearest parent data container, switching to each new skin
 * and replaying the current one at start. For the chosen part it applies color, visibility,
 * sorting order and sprite. It then keeps these in step with the part's color and skin events and
 * with the parent walk animator's direction and frame. All per-part subscriptions are dropped and
 * rebuilt whenever the whole skin changes.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class CharacterSkinElementRenderer : MonoBehaviour
    {
        [SerializeField] private int _sortOrderOffset = default;
        
        private SpriteRenderer _renderer = default;
        private CompositeDisposable _disposable = new CompositeDisposable();
        private SkinElementData _skinElement;
        private Direction.Direction2D _lastDirection;
        private int _lastFrame;
        private WalkAnimator _walkAnimator;
        private CharacterSkinDataContainer _data;

        private void Awake()
        {
            _walkAnimator = GetComponentInParent<WalkAnimator>();
            _renderer = GetComponent<SpriteRenderer>();
            _data = GetComponentInParent<CharacterSkinDataContainer>();
            // Stays hidden until a skin part arrives.
            Hide();
        }

        private void Start()
        {
            // Switch unsubscribes from the previous skin's events when the container gets a new
            // skin. A null skin maps to a single null value, which hides the sprite.
            _data.Property
                .Select(s => s == null ? Observable.Return((CharacterSkin) null) : s.OnCharacterSkinChanged.StartWith(_data.Property.Value))
                .Switch()
                .Subscribe(OnCharacterSkinChanged)
                .AddTo(gameObject);
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private void OnCharacterSkinChanged(CharacterSkin skin)
        {
            // The old composite is disposed and replaced rather than reused, because a disposed
            // CompositeDisposable disposes anything added to it at once.
            Dispose();
            if (skin == null)
            {
                Hide();
                return;
            }
            // Sibling order must match the part order in the skin. A sibling index past the last
            // part hides this renderer.
            var skinPart = skin.GetSkin(transform.GetSiblingIndex());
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
            // CombineLatest refreshes the sprite whenever either direction or frame changes, once
            // both have produced a value.
            _walkAnimator.DirectionProperty.CombineLatest(_walkAnimator.FrameProperty, (direction, frame) => (direction, frame))
                .Subscribe(tuple => RefreshView(tuple.direction, tuple.frame))
                .AddTo(_disposable);
        }

        private void Dispose()
        {
            _disposable.Dispose();
        }

        private void Hide()
        {
            _renderer.enabled = false;
        }

        private void ApplySkinColor(Color color)
        {
            _renderer.color = color;
        }
        
        private void ApplyNewSkin(SkinElementData skinElement, CharacterSkin characterSkin)
        {
            _skinElement = skinElement;
            if(_skinElement == null)
            {
                _renderer.enabled = false;
                return;
            }
            // A skin that is empty, or overridden by another worn skin, stays assigned but
            // invisible; the next whole-skin change checks it again.
            _renderer.enabled = !skinElement.IsEmpty() && !characterSkin.ShouldBeHidden(skinElement);
            // Example: a skin sort order of 10 with an offset of 2 draws at sorting order 12.
            _renderer.sortingOrder = skinElement.GetSortOrder() + _sortOrderOffset;
            // Reuses the last seen direction and frame, so a new skin shows the current pose
            // before the animator changes again.
            RefreshView(_lastDirection, _lastFrame);
        }
        
        private void RefreshView(Direction.Direction2D direction, int frame)
        {
            if(_skinElement == null)
                return;
            _renderer.sprite = _skinElement.GetSprite(direction, frame);
            _renderer.flipX = _skinElement.ShouldFlip(direction);
            // Stored so ApplyNewSkin can redraw the current pose.
            _lastDirection = direction;
            _lastFrame = frame;
        }
    }
}
