/*
 * Vertex helpers for custom UI meshes: DrawSegments turns a polyline into thick quads with
 * optional gap filling, and AddArc builds a filled circular wedge as a triangle fan.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    public static class VertexExtensions
    {
        public static void DrawSegments(this VertexHelper vh, Color color, Vector2[] points, float thickness, bool fillGaps = true)
        {
            var pointsLength = points.Length;
            // Each segment adds four vertices. A single point gives zero segments and adds
            // nothing.
            var segmentCount = pointsLength - 1;
        
            if (pointsLength < 1)
                return;
        
            // Captured before any vertices are added, so the triangle indices stay correct when
            // the helper already holds geometry.
            var index = vh.currentVertCount;
        
            for (var i = 0; i < segmentCount; i++)
                vh.DrawVerticesForSegment(points[i], points[i + 1], color, thickness);
            
            for (var i = 0; i < segmentCount; i++)
            {
                var iIndex = index + i * 4;
                vh.AddTriangle(iIndex, iIndex + 1, iIndex + 2);
                vh.AddTriangle(iIndex + 2, iIndex + 1, iIndex + 3);
                // The gap fill joins a segment's far end (iIndex+2, +3) to the next segment's near
                // end (iIndex+4, +5). For 3 points on an empty helper this adds triangles (2,3,5)
                // and (2,4,5) between the quads 0-3 and 4-7.
                if (fillGaps && i < segmentCount - 1)
                {
                    vh.AddTriangle(iIndex + 2, iIndex + 3, iIndex + 5);
                    vh.AddTriangle(iIndex + 2, iIndex + 4, iIndex + 5);
                }
            }
        }
        
        private static void DrawVerticesForSegment(this VertexHelper vh, Vector2 a, Vector2 b, Color color, float thickness)
        {
            var perpendicular = new Vector3(b.x - a.x, b.y - a.y, 0);
            // perpendicular holds the segment direction; crossing forward with (dx, dy, 0) gives
            // (-dy, dx, 0). For a=(0,0), b=(10,0) and thickness 2, the corners are (0,-1), (0,1),
            // (10,-1) and (10,1).
            var strokeDir = Vector3.Cross(Vector3.forward, perpendicular).normalized.ToVector2();
            var point1a = a - thickness / 2 * strokeDir;
            var point2a = a + thickness / 2 * strokeDir;

            var point1b = b - thickness / 2 * strokeDir;
            var point2b = b + thickness / 2 * strokeDir;

            vh.AddVertexForPoint(point1a, color);
            vh.AddVertexForPoint(point2a, color);
            vh.AddVertexForPoint(point1b, color);
            vh.AddVertexForPoint(point2b, color);
        }

        private static void AddVertexForPoint(this VertexHelper vh, Vector2 p, Color color)
        {
            var vert = UIVertex.simpleVert;
            vert.color = color;
            vert.position = new Vector3(p.x, p.y);
            vh.AddVert(vert);
        }
        
        public static void AddArc(this VertexHelper vh, Color color, Vector2 center, float startAngle, float arcAngle, float radius,
            bool clockwise = true, int nSegmentsForFullCircle = 64)
        {
            // A 90° arc at the default 64 segments gives 16 triangles of 5.625° each.
            var nTriangles = Mathf.CeilToInt(Mathf.Abs(arcAngle) / 360 * nSegmentsForFullCircle);
            var arcAnglePerTriangle = arcAngle / nTriangles;
            float startAngleInPi;
            // Angles run clockwise from 12 o'clock in degrees, and 90 - startAngle converts them
            // to standard radians. For positive arcs, counter-clockwise mode starts at the far end
            // and walks back, covering the same wedge.
            if (clockwise)
                startAngleInPi = Mathf.Deg2Rad * (90 - startAngle);
            else
                startAngleInPi = Mathf.Deg2Rad * (90 - startAngle) - Mathf.Abs(arcAngle) * Mathf.Deg2Rad;

            // Triangles below use absolute index 0 for the centre, so the fan lines up only when
            // the helper starts empty.
            vh.AddVert(center, color, Vector2.zero);

            for (var i = 0; i <= nTriangles; i++)
            {
                var angleCurrent = startAngleInPi + (clockwise ? -1 : 1) * i * Mathf.Deg2Rad * arcAnglePerTriangle;

                var x = Mathf.Cos(angleCurrent) * radius;
                var y = Mathf.Sin(angleCurrent) * radius;

                var position = center + new Vector2(x, y);
                // UVs map the circle's bounding square to 0..1; a rim point at (radius, 0) gets
                // (1, 0.5).
                vh.AddVert(position, color, new Vector2(x / (radius * 2) + .5f, y / (radius * 2) + .5f));

                // Rim vertex i sits at index i+1, so each triangle joins the centre, the previous
                // rim vertex and the current one.
                if (i > 0)
                    vh.AddTriangle(0, i, i + 1);
            }
        }
    }
}
