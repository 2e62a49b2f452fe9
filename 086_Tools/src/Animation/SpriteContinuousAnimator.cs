/*
 * Cycles a SpriteRenderer through the serialized sprites at a fixed rate while enabled: enabling
 * starts a coroutine that shows a sprite, waits, and advances. Disabling stops all its coroutines,
 * so re-enabling restarts from the first sprite.
 */
using System.Collections;
using UnityEngine;

namespace Tools.Animation
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteContinuousAnimator : MonoBehaviour
    {
        [SerializeField] float _animationSpeed = 7f;
        [SerializeField]Sprite[] _sprites;
        SpriteRenderer _renderer;
        int _n;

        void Awake()
        {
            _renderer = GetComponent<SpriteRenderer>();
            _n = _sprites.Length;
        }
        void OnEnable()
        {
            StartAnimation();
        }
        void OnDisable()
        {
            StopAnimation();
        }

        void StartAnimation()
        {
            StartCoroutine(AnimationRoutine());
        }
        void StopAnimation()
        {
            StopAllCoroutines();
        }

        IEnumerator AnimationRoutine()
        {
            int index = 0;
            // The wait is built once; at the default speed of 7, each sprite shows for 1/7 ≈ 0.143
            // s.
            var wait = new WaitForSeconds(1f / _animationSpeed);
            while(true)
            {
                _renderer.sprite = _sprites[index];
                index++;
                // The index wraps, so with 3 sprites it runs 0, 1, 2, 0.
                index %= _n;
                yield return wait;
            }
        }
    }
}
