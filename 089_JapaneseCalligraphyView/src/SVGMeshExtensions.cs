/*
 * Extension helpers for the SVG mesh library: one clears a mesh by filling it with empty data, and
 * one approximates a circle with four cubic Bézier arcs.
 */
using SVGMeshUnity;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    public static class SVGMeshExtensions
    {
        private const float HalfPI = Mathf.PI / 2f;

        public static void Clear(this SVGMesh sVGMesh)
        {
            sVGMesh.Fill(new SVGData());
        }

        /// <summary>
        /// Each quarter arc gets tangent handles of length k = r·4/3·tan(π/8) ≈ 0.552r. Because sin
        /// is subtracted, angles turn toward −y. The path starts at (c.x + r, c.y) with one Move,
        /// followed by four Curves.
        /// </summary>
        public static void Circle(this SVGData svg, Vector2 c, float r)
        {
            const int nAngles = 4;
            for (var i = 0; i < nAngles; i++)
            {
                var start = (HalfPI * i);
                var end = (HalfPI * (i + 1));

                var x1 = c.x + Mathf.Cos(start) * r;
                var y1 = c.y - Mathf.Sin(start) * r;

                var x4 = c.x + Mathf.Cos(end) * r;
                var y4 = c.y - Mathf.Sin(end) * r;

                var k = r * (4f / 3f) * Mathf.Tan((end - start) / 4);

                var x2 = x1 + Mathf.Cos(start + HalfPI) * k;
                var y2 = y1 - Mathf.Sin(start + HalfPI) * k;

                var x3 = x4 + Mathf.Cos(end - HalfPI) * k;
                var y3 = y4 - Mathf.Sin(end - HalfPI) * k;

                if (i == 0)
                {
                    svg.Move(x1, y1);
                }

                svg.Curve(x2, y2, x3, y3, x4, y4);
            }
        }
    }
}
