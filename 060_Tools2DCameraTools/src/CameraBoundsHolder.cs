/*
 * Builds a rectangle from four serialized edge colliders and tests whether a point lies inside it,
 * edges included.
 */
using UnityEngine;

namespace Tools2D.CameraTools
{
    public class CameraBoundsHolder : MonoBehaviour
    {
        [SerializeField]
        private BoxCollider2D _left;
        [SerializeField]
        private BoxCollider2D _top;
        [SerializeField]
        private BoxCollider2D _right;
        [SerializeField]
        private BoxCollider2D _bottom;

        /// <summary>
        /// Width comes from the bottom collider's bounds and height from the left one's, while
        /// Center is the midpoint of opposite edge positions; for example, left at -10 and right at
        /// 10 give x 0.
        /// </summary>
        public float Width => _bottom.bounds.size.x;
        public float Height => _left.bounds.size.y;

        public Vector2 Center => new Vector2(
            x: (_right.transform.position.x + _left.transform.position.x) / 2,
            y: (_top.transform.position.y + _bottom.transform.position.y) / 2
        );


        public bool IsInside(Vector2 point)
        {
            return point.x >= Center.x - Width / 2 && point.x <= Center.x + Width / 2 &&
                point.y >= Center.y - Height / 2 && point.y <= Center.y + Height / 2;
        }
    }
}
