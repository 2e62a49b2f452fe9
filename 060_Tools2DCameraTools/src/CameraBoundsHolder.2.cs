/*
 * Derives a rectangle from four wall colliders and tests whether a point falls inside it. Width
 * comes from the bottom collider's bounds, height from the left one's, and the center from the
 * midpoint of opposite wall positions.
 */
using UnityEngine;

namespace Tools2D.CameraTools
{
    public class CameraBoundsHolder : MonoBehaviour
    {
        [SerializeField] private BoxCollider2D _left;
        [SerializeField] private BoxCollider2D _top;
        [SerializeField] private BoxCollider2D _right;
        [SerializeField] private BoxCollider2D _bottom;
        
        public float Width => _bottom.bounds.size.x;
        public float Height => _left.bounds.size.y;
        public Vector2 Center => new Vector2((_right.transform.position.x + _left.transform.position.x) / 2f,
                                 (_top.transform.position.y + _bottom.transform.position.y) / 2f);

        public bool IsInside(Vector2 point)
        {
            // Points on the edges count as inside, and Center is recomputed on every access.
            return point.x >= Center.x - Width / 2f && point.x <= Center.x + Width / 2f
                && point.y >= Center.y - Height / 2f && point.y <= Center.y + Height / 2f;
        }
    }
}
