// Stand-in for UnityEngine.CanvasRenderer: keeps the mesh of its graphic's last rebuild, as the vertices
// and triangles the graphic added (nothing is drawn).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		private readonly List<UIVertex> _vertices = new List<UIVertex>();

		public IReadOnlyList<UIVertex> vertices => _vertices;

		public int triangleCount { get; private set; }

		public void SetMesh(VertexHelper vh)
		{
			Clear();
			for (var i = 0; i < vh.currentVertCount; i++)
			{
				var v = new UIVertex();
				vh.PopulateUIVertex(ref v, i);
				_vertices.Add(v);
			}
			triangleCount = vh.currentIndexCount / 3;
		}

		public void Clear()
		{
			_vertices.Clear();
			triangleCount = 0;
		}
	}
}
