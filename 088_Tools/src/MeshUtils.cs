/*
 * Builds a four-vertex quad Mesh from corner points placed at z = 0, each corner mapped to the
 * matching UV corner.
 */
using UnityEngine;

namespace Tools
{
	public static class MeshUtils
	{
		public static Mesh GenerateQuadMesh(Vector2 topLeft, Vector2 topRight, Vector2 bottomLeft, Vector2 bottomRight)
		{
			Mesh mesh = new Mesh();

			Vector3[] vertices = new Vector3[4]
			{
				topLeft,
				topRight,
				bottomLeft,
				bottomRight
			};

			Vector2[] uv = new Vector2[4];
			uv[0] = new Vector2(0, 1);
			uv[1] = new Vector2(1, 1);
			uv[2] = new Vector2(0, 0);
			uv[3] = new Vector2(1, 0);

			// Triangles (TL, TR, BL) and (BL, TR, BR) split the quad along the TR-BL diagonal.
			int[] triangles = new int[6]
			{
				0, 1, 2,
				2, 1, 3
			};

			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;

			return mesh;
		}
	}
}
