// Stand-in for SVGMeshUnity's SVGMesh: fills the object's MeshFilter with a mesh of the SVG outlines
// (y flipped to point up), each outline triangulated as a fan from its first point.
using System.Collections.Generic;
using UnityEngine;

namespace SVGMeshUnity
{
	public class SVGMesh : MonoBehaviour
	{
		public bool Interior = true;
		public bool Exterior = false;

		public void Fill(SVGData data)
		{
			var vertices = new List<Vector3>();
			var triangles = new List<int>();
			foreach (var outline in data.Outlines)
			{
				var first = vertices.Count;
				foreach (var point in outline)
				{
					vertices.Add(new Vector3(point.x, -point.y, 0f));
				}
				for (var i = 1; i < outline.Count - 1; i++)
				{
					triangles.Add(first);
					triangles.Add(first + i);
					triangles.Add(first + i + 1);
				}
			}

			var meshFilter = GetComponent<MeshFilter>();
			if (meshFilter == null)
			{
				meshFilter = gameObject.AddComponent<MeshFilter>();
			}
			meshFilter.mesh = new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
		}
	}
}
