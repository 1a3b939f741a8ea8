namespace Velleza.Graphics
{
	/// <summary>An 8-bit-per-channel colour.</summary>
	public struct Color
	{
		public byte A, R, G, B;

		public static Color FromARGB(uint argb) {
			return new Color { A = (byte)(argb >> 24), R = (byte)(argb >> 16), G = (byte)(argb >> 8), B = (byte)argb };
		}
	}

	/// <summary>One vertex of a sprite mesh: position, texture coordinate and colour.</summary>
	public struct SpriteVertex
	{
		public Vec3 Pos;
		public Vec2 UV;
		public Color Color;
	}

	/// <summary>The vertex layout of SpriteVertex, the one format meshes are made with.</summary>
	public class DefaultMeshFormat
	{
	}

	/// <summary>
	/// Vertices and triangle indices, appended by DrawTriangles. There is no GPU: the mesh keeps them
	/// in its arrays, the first VertexCount and IndexCount entries being in use.
	/// </summary>
	public class Mesh
	{
		public readonly DefaultMeshFormat Format;
		public SpriteVertex[] Vertices = new SpriteVertex[0];
		public short[] Indices = new short[0];
		public int VertexCount;
		public int IndexCount;

		// The two flags are buffer usage hints (dynamic, indexed) that only a GPU upload would read.
		public Mesh(DefaultMeshFormat format, bool isDynamic, bool isIndexed) {
			Format = format;
		}

		/// <summary>Makes room for vertexCount more vertices and indexCount more indices.</summary>
		public void EnsureCapacity(int vertexCount, int indexCount) {
			if (VertexCount + vertexCount > Vertices.Length)
				System.Array.Resize(ref Vertices, VertexCount + vertexCount);
			if (IndexCount + indexCount > Indices.Length)
				System.Array.Resize(ref Indices, IndexCount + indexCount);
		}

		/// <summary>
		/// Appends the triangles: each vertex moved by matrix and its alpha scaled by alpha, each index
		/// shifted past the vertices already held.
		/// </summary>
		public void DrawTriangles(Mat4x4 matrix, SpriteVertex[] vertices, short[] indices, int vertexCount, int indexCount, float alpha) {
			EnsureCapacity(vertexCount, indexCount);
			for (int i = 0; i < indexCount; i++)
				Indices[IndexCount + i] = (short)(indices[i] + VertexCount);
			for (int i = 0; i < vertexCount; i++) {
				SpriteVertex v = vertices[i];
				v.Pos = matrix.Transform(v.Pos);
				v.Color.A = (byte)(v.Color.A * alpha);
				Vertices[VertexCount + i] = v;
			}
			VertexCount += vertexCount;
			IndexCount += indexCount;
		}

		public void Dispose() {
			Vertices = new SpriteVertex[0];
			Indices = new short[0];
			VertexCount = IndexCount = 0;
		}
	}
}
