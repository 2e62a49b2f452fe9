/*
 * On every enable, gives the attached Canvas a sorting order one higher than the one given before.
 * Starting at 2, later kunai are drawn on top. The static counter is shared by all instances and
 * is never reset.
 */
using UnityEngine;

namespace NinjaKana
{
    [RequireComponent(typeof(Canvas))]
    public class KunaiDepthHandler : MonoBehaviour
    {
        private const int InitDepth = 2;
        private static int _count;

        private Canvas _canvas;

        private void Awake()
        {
            _canvas = GetComponent<Canvas>();
        }

        private void OnEnable()
        {
            _canvas.sortingOrder = _count + InitDepth;
            _count++;
        }
    }
}
