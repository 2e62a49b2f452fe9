/*
 * Moves the camera in each LateUpdate to the target's position, pulled back so the view stays off
 * the trigger colliders it currently overlaps. Trigger enter and exit events maintain the overlap
 * list and a dirty flag. Changes of size or screen recompute the map center and whether the view
 * is larger than the CameraBoundsHolder area on each axis; such an axis is pinned to the center.
 * SetTarget either switches at once or tweens the camera with DOTween, and following is suspended
 * until the tween completes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools2D.CameraTools
{
    // Компонент, который следит за указанным объектом (таргетом)
    // Имеется ввиду, что объект должен оставаться в пределах констрейнт зоны
    // Констрейнт зона задается триггером, и он привязан к размеру камеры
    // Т.е. должен быть Collider2D, с триггером. Если камера будет меняться в размере,
    // то коллайдер должен подсстроиться под размер камеры. Проще всего к коллайдеру
    // добавить компонент
    [RequireComponent(typeof(Camera))]
    public class CameraTargetFollowerWithinConstraintArea : MonoBehaviour, ITargetSetter
    {
        private GameObject _target;
        private Camera _camera;

        private readonly List<Collider2D> _currentColliders = new List<Collider2D>();
        private CameraBoundsHolder _cameraBounds;
        /// <summary>
        /// These are true when the camera view exceeds the bounds area on that axis, so the camera
        /// centers there instead of following.
        /// </summary>
        private bool _mapSmallInX;
        private bool _mapSmallInY;
        private Vector2 _mapCenter;
        private bool _isTransition;
        /// <summary>
        /// This is set on any overlap change so the next LimitPosition pushes out of colliders
        /// whatever the movement direction. It is cleared after one pass.
        /// </summary>
        private bool _isDirty = false;
        private int _lastScreenWidth;
        private int _lastScreenHeight;

        public GameObject Target => _target;

        void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        void Start()
        {
            // With no CameraBoundsHolder in the scene, the map flags stay false and only collider
            // limiting applies.
            _cameraBounds = FindObjectOfType<CameraBoundsHolder>();
            if (_cameraBounds == null)
                return;

            _camera.ObserveEveryValueChanged(camera => camera.orthographicSize)
                .Subscribe(OnCameraSizeChanged)
                .AddTo(gameObject);

            OnCameraSizeChanged(_camera.orthographicSize);
        }

        private void Update()
        {
            // The stored sizes start at zero, so the first Update also recomputes.
            if (_lastScreenWidth != Screen.width || _lastScreenHeight != Screen.height)
            {
                _lastScreenWidth = Screen.width;
                _lastScreenHeight = Screen.height;
                OnCameraSizeChanged(_camera.orthographicSize);
            }
        }

        private void OnCameraSizeChanged(float ortographicSize)
        {
            if (_cameraBounds == null)
                return;

            _mapCenter = _cameraBounds.Center;
            _mapSmallInX = _camera.GetWidth() > _cameraBounds.Width;
            _mapSmallInY = _camera.GetHeight() > _cameraBounds.Height;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            _currentColliders.Add(collision);
            _isDirty = true;
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            _currentColliders.Remove(collision);
            _isDirty = true;
        }

        private void LateUpdate()
        {
            FollowTargetIfPossible();
        }

        private void FollowTargetIfPossible()
        {
            if(_target != null && !_isTransition)    
                FollowTarget();
        }

        private void FollowTarget()
        {
            var position = LimitPosition(_target.transform.position.x, _target.transform.position.y);
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }

        // Проверяем, находится ли таргет в камере
        private bool IsTargetVisible()
        {
            return _camera.IsInViewPort(_target.transform.position);
        }
  
        private Vector2 LimitPosition(float x, float y)
        {
            // A target outside the viewport is followed without limits, placing the camera
            // directly on it.
            if (IsTargetVisible() == false)
                return new Vector2(x, y);

            bool horizontalLimit = false;
            bool verticalLimit = false;

            var currentCameraPosition = (Vector2)transform.position;

            Vector2 targetPosition = new Vector2(x, y);

            // This is the direction the camera would move this frame and decides which collider
            // edges block it.
            var wishDiff = targetPosition - currentCameraPosition;

            // Pinning to the map center needs at least one overlapping collider.
            if (_mapSmallInX && _currentColliders.Count > 0)
            {
                horizontalLimit = true;
                x = _mapCenter.x;
            }
            if (_mapSmallInY && _currentColliders.Count > 0)
            {
                verticalLimit = true;
                y = _mapCenter.y;
            }

            foreach (var collider in _currentColliders)
            {
                // The closest point equals the camera position when the camera center is inside
                // the collider, so diff is zero and both axes skip that collider.
                var closestPointOnBounds = collider.ClosestPoint(currentCameraPosition);

                Vector2 diff = closestPointOnBounds - currentCameraPosition;

                if (diff.x.IsAlmostZero() == false && horizontalLimit == false)
                {
                    // An edge limits x only when the camera is not moving on x, is moving toward
                    // that edge, or the overlap set just changed. Moving away lets the camera
                    // leave. The first collider that sets a limit on an axis wins.
                    if (wishDiff.x.IsAlmostZero() || Mathf.Sign(diff.x) == Mathf.Sign(wishDiff.x) || _isDirty)
                    {
                        horizontalLimit = true;
                        var horizontalSize = _camera.orthographicSize * _camera.aspect;
                        var escapeSign = Mathf.Sign(-diff.x);
                        // Example: an edge at x 10 to the right, orthographicSize 5 and aspect 1.6
                        // give a half width of 8 and escapeSign -1. So x is 2, putting the view's
                        // right edge exactly on 10.
                        x = closestPointOnBounds.x + escapeSign * horizontalSize;
                    }
                }

                if (diff.y.IsAlmostZero() == false && verticalLimit == false)
                {
                    if (wishDiff.y.IsAlmostZero() || Mathf.Sign(diff.y) == Mathf.Sign(wishDiff.y) || _isDirty)
                    {
                        verticalLimit = true;
                        // The vertical half-extent is orthographicSize itself, so the view's top
                        // or bottom edge lands on the collider point.
                        var verticalSize = _camera.orthographicSize;
                        var escapeSign = Mathf.Sign(-diff.y);
                        y = closestPointOnBounds.y + escapeSign * verticalSize;
                    }
                }
            }

            _isDirty = false;
            return new Vector2(x, y);
        }

        public void SetTarget(GameObject target, float transitionDuration, Ease ease = Ease.Linear)
        {
            if (target == null)
            {
                // A null target stops following and clears the transition flag.
                _target = null;
                CompleteTransition();
                return;
            }

            // The tween goes to the target's position at call time, and following resumes only in
            // OnComplete, after which LateUpdate snaps to wherever the target moved.
            _isTransition = true;
            _target = target;

            var targetPosition = new Vector3(
                target.transform.position.x,
                target.transform.position.y,
                transform.position.z);

            transform.DOMove(targetPosition, transitionDuration)
                .SetEase(ease)
                .OnComplete(CompleteTransition);
        }

        private void CompleteTransition()
        {
            _isTransition = false;
        }

        /// <summary>
        /// This switches at once without a tween, so the next LateUpdate moves the camera straight
        /// to the limited target position.
        /// </summary>
        public void SetTarget(GameObject target)
        {
            _target = target;
            CompleteTransition();
        }
    }
}
