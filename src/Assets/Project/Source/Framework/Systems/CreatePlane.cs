using UnityEngine;

public static class CreatePlane {
	public enum Orientation { Horizontal }
	public enum AnchorPoint { Center }

	// A plane of widthSegments x lengthSegments cells, width by length in size, in the XZ plane (Horizontal),
	// centred on its origin; vertex (x, y) has index y * (widthSegments + 1) + x.
	public static Mesh Generate(Orientation orientation, AnchorPoint anchor, int widthSegments, int lengthSegments, float width, float length) {
		int hCount = widthSegments + 1;
		int vCount = lengthSegments + 1;
		Vector3[] vertices = new Vector3[hCount * vCount];
		Vector2[] uvs = new Vector2[hCount * vCount];
		int[] triangles = new int[widthSegments * lengthSegments * 6];
		Vector3 offset = new Vector3(-width / 2f, 0f, -length / 2f);

		for (int y = 0; y < vCount; y++) {
			for (int x = 0; x < hCount; x++) {
				float u = x / (float)widthSegments;
				float v = y / (float)lengthSegments;
				vertices[y * hCount + x] = offset + new Vector3(u * width, 0f, v * length);
				uvs[y * hCount + x] = new Vector2(u, v);
			}
		}

		int t = 0;
		for (int y = 0; y < lengthSegments; y++) {
			for (int x = 0; x < widthSegments; x++) {
				int i = y * hCount + x;
				triangles[t++] = i;
				triangles[t++] = i + hCount;
				triangles[t++] = i + 1;
				triangles[t++] = i + hCount;
				triangles[t++] = i + hCount + 1;
				triangles[t++] = i + 1;
			}
		}

		Mesh mesh = new Mesh();
		mesh.name = "Plane";
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		return mesh;
	}
}
