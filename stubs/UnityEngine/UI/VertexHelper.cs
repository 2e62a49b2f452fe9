// Stand-in for UnityEngine.UI.VertexHelper and UnityEngine.UIVertex: the vertices and triangles a
// graphic's mesh is built from, kept in lists (nothing is uploaded or drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector4 uv0;

		public static UIVertex simpleVert = new UIVertex
		{
			position = Vector3.zero,
			normal = new Vector3(0f, 0f, -1f),
			tangent = new Vector4(1f, 0f, 0f, -1f),
			color = new Color32(255, 255, 255, 255),
			uv0 = Vector4.zero
		};
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity's VertexHelper, this one has no FillMesh or Dispose; the lists are read back
	/// only through the counts and PopulateUIVertex.
	/// </summary>
	public class VertexHelper
	{
		private readonly List<UIVertex> _vertices = new List<UIVertex>();
		private readonly List<int> _indices = new List<int>();

		public int currentVertCount => _vertices.Count;

		public int currentIndexCount => _indices.Count;

		public void Clear()
		{
			_vertices.Clear();
			_indices.Clear();
		}

		public void AddVert(UIVertex v) => _vertices.Add(v);

		public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
		{
			var v = UIVertex.simpleVert;
			v.position = position;
			v.color = color;
			v.uv0 = uv0;
			AddVert(v);
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			_indices.Add(idx0);
			_indices.Add(idx1);
			_indices.Add(idx2);
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = _vertices[i];
	}
}
