/*
 * Keeps the object's BoxCollider2D sized to the orthographic camera's visible area, resizing it
 * whenever orthographicSize changes. The subscription is released when the game object is
 * destroyed.
 */
using UnityEngine;
using UniRx;
using System;

namespace Tools2D.CameraTools
{
    [RequireComponent(typeof(Camera), typeof(BoxCollider2D))]
    public class CameraColliderResizer : MonoBehaviour
    {
        private Camera _camera;
        private BoxCollider2D _boxCollider;

        private void Start()
        {
            _camera = GetComponent<Camera>();
            _boxCollider = GetComponent<BoxCollider2D>();

            _camera.ObserveEveryValueChanged(camera => camera.orthographicSize)
                .Subscribe(OnCameraSizeChanged)
                .AddTo(gameObject);
        }

        private void OnCameraSizeChanged(float ortographicSize)
        {
            // Orthographic size is half the view height, so size 5 at aspect 16/9 gives a collider
            // 10 high and about 17.78 wide.
            float height = ortographicSize * 2f;
            float width = height * _camera.aspect;
            _boxCollider.size = new Vector2(width, height);
        }
    }
}
