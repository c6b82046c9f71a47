// Stands in for the MeshExtrusion script: sweeps a shape mesh along a list of matrices.
using System.Collections.Generic;
using UnityEngine;

public static class MeshExtrusion {
	// Places a ring of the shape's vertices at each matrix and joins each ring to the next across the
	// shape's outline (its edges that only one triangle has), two triangles an edge. The faces point out
	// when the rings advance along the shape's face normal; invertFaces turns them the other way.
	// uv: u is the shape vertex's x, v the ring's number.
	public static void ExtrudeMesh (Mesh srcMesh, Mesh extrudedMesh, Matrix4x4[] extrusion, bool invertFaces) {
		Vector3[] shape = srcMesh.vertices;
		int[] shapeTriangles = srcMesh.triangles;

		// Edge a to b is on the outline when no triangle runs it the other way, b to a.
		HashSet<(int, int)> outline = new HashSet<(int, int)> ();
		for (int i = 0; i + 2 < shapeTriangles.Length; i += 3)
			for (int k = 0; k < 3; k++) {
				int a = shapeTriangles[i + k], b = shapeTriangles[i + (k + 1) % 3];
				if (!outline.Remove ((b, a)))
					outline.Add ((a, b));
			}

		int n = shape.Length;
		Vector3[] vertices = new Vector3[n * extrusion.Length];
		Vector2[] uv = new Vector2[vertices.Length];
		for (int r = 0; r < extrusion.Length; r++)
			for (int v = 0; v < n; v++) {
				vertices[r * n + v] = extrusion[r].MultiplyPoint3x4 (shape[v]);
				uv[r * n + v] = new Vector2 (shape[v].x, r);
			}

		List<int> triangles = new List<int> ();
		for (int r = 0; r + 1 < extrusion.Length; r++)
			foreach ((int a, int b) in outline) {
				int a0 = r * n + a, b0 = r * n + b, a1 = a0 + n, b1 = b0 + n;
				if (invertFaces)
					triangles.AddRange (new[] { a0, a1, b0, b0, a1, b1 });
				else
					triangles.AddRange (new[] { a0, b0, a1, b0, b1, a1 });
			}

		extrudedMesh.Clear ();
		extrudedMesh.vertices = vertices;
		extrudedMesh.uv = uv;
		extrudedMesh.triangles = triangles.ToArray ();
		extrudedMesh.RecalculateNormals ();
		extrudedMesh.RecalculateBounds ();
	}
}
