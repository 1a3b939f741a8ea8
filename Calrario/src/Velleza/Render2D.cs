// Stand-in for the engine's renderer (no GL): Render2D, Canvas and Font keep what they are asked to draw or measure.
using System.Collections.Generic;
using Velleza.Graphics;

namespace Velleza
{
	/// <summary>
	/// Stand-in for the engine's immediate renderer (no GL): it keeps the rectangles a frame fills,
	/// cleared at the start of each frame's drawing.
	/// </summary>
	public static class Render2D
	{
		public static readonly List<(float X, float Y, float W, float H, uint Color)> Rects = new List<(float, float, float, float, uint)>();

		public static void fillRect(float x, float y, float w, float h, uint color) {
			Rects.Add((x, y, w, h, color));
		}

		internal static void Clear() {
			Rects.Clear();
		}
	}

	/// <summary>Stand-in for a GPU draw list: it keeps the meshes it is given, with their textures.</summary>
	public class Canvas
	{
		public static readonly object SquareTexture = new object();

		public readonly List<(Mesh Mesh, object Texture)> Meshes = new List<(Mesh, object)>();

		public static Canvas Alloc() {
			return new Canvas();
		}

		public void Clear() {
			Meshes.Clear();
		}

		public void DrawMesh(Mesh mesh, object texture) {
			Meshes.Add((mesh, texture));
		}
	}

	/// <summary>Stand-in for the engine's font: every character advances a fixed width.</summary>
	public static class Font
	{
		public const float Advance = 10;

		public static float measureText(string text, int start, int count, float kerning) {
			return count * (Advance + kerning);
		}
	}
}
