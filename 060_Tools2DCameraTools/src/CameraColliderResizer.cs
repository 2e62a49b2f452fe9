/*
 * Keeps the attached BoxCollider2D matched to the orthographic view of the camera. It polls
 * orthographicSize and resizes the collider whenever the size changes. Only a size change triggers
 * a resize, so a change of aspect alone keeps the old collider size.
 */
using DG.Tweening;
using System;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools2D.CameraTools
{
    // Дополнительный компонент, который изменяет размер box collider'а камеры
    // в соответствии с размером области видимости камеры
    [RequireComponent(typeof(Camera), typeof(BoxCollider2D))]
    public class CameraColliderResizer : MonoBehaviour
    {
        private Camera _camera;
        private BoxCollider2D _boxCollider;

        void Start()
        {
            _camera = GetComponent<Camera>();
            _boxCollider = GetComponent<BoxCollider2D>();

            // The subscription fires once at start, then on each change, and AddTo ends it when
            // the GameObject is destroyed.
            _camera.ObserveEveryValueChanged(camera => camera.orthographicSize)
                .Subscribe(OnCameraSizeChanged)
                .AddTo(gameObject);
        }

        private void OnCameraSizeChanged(float ortographicSize)
        {
            // Example: orthographicSize 5 with aspect 1.6 gives a height of 10 and a width of 16.
            var height = ortographicSize * 2;
            var width = height * _camera.aspect;
            _boxCollider.size = new Vector2(width, height);
        }
    }
}
