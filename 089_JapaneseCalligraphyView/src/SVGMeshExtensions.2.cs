/*
 * Appends shapes to SVGData for an SVGMesh: one extension empties a mesh, another adds a circle as
 * four chained cubic Bézier quarter arcs.
 */
using SVGMeshUnity;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    public static class SVGMeshExtensions
    {
        public static void Clear(this SVGMesh sVGMesh)
        {
            sVGMesh.Fill(new SVGData());
        }
        
        public static void Circle(this SVGData svg, Vector2 c, float r)
        {
            for (int i = 0; i < 4; i++)
            {
                float start = Mathf.PI / 2 * i;
                float end = Mathf.PI / 2 * (i + 1);

                float p1x = c.x + Mathf.Cos(start) * r;
                float p1y = c.y - Mathf.Sin(start) * r;
                float p2x = c.x + Mathf.Cos(end) * r;
                float p2y = c.y - Mathf.Sin(end) * r;

                // Tangent arm length for a Bézier arc: for the π/2 sweep, tan(π/8) ≈ 0.414 gives h
                // ≈ 0.552·r.
                float h = 4.0f / 3 * r * Mathf.Tan((end - start) / 4);

                float c1x = p1x + Mathf.Cos(start + Mathf.PI / 2) * h;
                float c1y = p1y - Mathf.Sin(start + Mathf.PI / 2) * h;
                float c2x = p2x + Mathf.Cos(end - Mathf.PI / 2) * h;
                float c2y = p2y - Mathf.Sin(end - Mathf.PI / 2) * h;

                // Only the first segment moves the pen, so the four curves form one connected
                // path.
                if (i == 0)
                    svg.Move(p1x, p1y);
                svg.Curve(c1x, c1y, c2x, c2y, p2x, p2y);
            }
        }
    }
}
