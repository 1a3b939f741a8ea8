/*
 * Feeds drawing commands to ShapeBuilder, builds them into a Mesh, and checks vertex positions,
 * colours and index order for strokes, fills, circles, curves and arcs. At reads positions through
 * the index buffer, so the triangle areas follow the winding as built.
 */
using System;
using Velleza;
using Velleza.Graphics;
using Xunit;

public class ShapeTests
{
	static Mesh Build(Action<ShapeBuilder> draw)
	{
		var builder = new ShapeBuilder();
		draw(builder);
		var mesh = new Mesh(new DefaultMeshFormat(), true, true);
		builder.Build(mesh);
		return mesh;
	}

	static Vec3 At(Mesh mesh, int index) => mesh.Vertices[mesh.Indices[index]].Pos;

	// Signed area of each triangle; positive is counter-clockwise.
	static float TriangleArea(Mesh mesh, int first)
	{
		// Twice the signed area is the cross product of edges ab and ac.
		Vec3 a = At(mesh, first), b = At(mesh, first + 1), c = At(mesh, first + 2);
		return ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2;
	}

	[Fact]
	public void StrokedFilledSquareAndOpenLineBecomeMitredQuadsEndCapsAndAFan()
	{
		Mesh mesh = Build(b => {
			b.BeginFill(0xFF00FF00);
			b.LineStyle(2, 0xFFFF0000);
			b.MoveTo(0, 0); b.LineTo(10, 0); b.LineTo(10, 10); b.LineTo(0, 10); b.LineTo(0, 0);
			b.EndFill();
			b.MoveTo(0, 20); b.LineTo(10, 20);
		});

		// closed outline: 4 mitred corners (8 vertices, 8 triangles); fill: 4 vertices, fan of 2; open line: 4 vertices, 2 triangles
		Assert.Equal(16, mesh.VertexCount);
		Assert.Equal(36, mesh.IndexCount);
		// With a line width of 2 the half width is 1, so the corner at (0,0) becomes (1,1) and
		// (-1,-1). Stroke vertices are red, and the fill starts at vertex 8 in green.
		Assert.Equal(new Vec3(1, 1, 0), mesh.Vertices[0].Pos);
		Assert.Equal(new Vec3(-1, -1, 0), mesh.Vertices[1].Pos);
		Assert.Equal(255, mesh.Vertices[0].Color.R);
		Assert.Equal(255, mesh.Vertices[8].Color.G);
		// After the outline's 24 indices, the fill's four vertices form the fan 8,9,10 and
		// 8,10,11.
		Assert.Equal(new short[] { 8, 9, 10, 8, 10, 11 }, mesh.Indices[24..30]);
		// The open line from (0,20) to (10,20) is offset by 1 on each side, giving (0,21) and
		// (10,19).
		Assert.Equal(new Vec3(0, 21, 0), mesh.Vertices[12].Pos);
		Assert.Equal(new Vec3(10, 19, 0), mesh.Vertices[15].Pos);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ConcaveFillIsEarClippedInEitherWinding(bool clockwise)
	{
		float[] xy = { 0, 0, 10, 0, 10, 10, 5, 3, 0, 10 };
		Mesh mesh = Build(b => {
			b.BeginFill(0xFFFFFFFF);
			for (int i = 0; i <= 5; i++) {
				// k walks the five points forward or backward; i of 5 wraps back to point 0,
				// closing the shape.
				int k = (clockwise ? 5 - i : i) % 5 * 2;
				if (i == 0) b.MoveTo(xy[k], xy[k + 1]); else b.LineTo(xy[k], xy[k + 1]);
			}
			b.EndFill();
		});

		// Five points clip into three triangles. By the shoelace formula the area is
		// (0+100-20+50+0)/2 = 65, and every triangle must come out positive whichever way the
		// input winds.
		Assert.Equal(9, mesh.IndexCount);
		float total = 0;
		for (int i = 0; i < mesh.IndexCount; i += 3) {
			Assert.True(TriangleArea(mesh, i) > 0);
			total += TriangleArea(mesh, i);
		}
		Assert.Equal(65, total, 3);
	}

	[Fact]
	public void CirclesAndCurvesFollowTheCurve()
	{
		Mesh circle = Build(b => { b.BeginFill(0xFFFFFFFF); b.DrawCircle(50, 50, 10); b.EndFill(); });
		// A fan over 64 vertices has 62 triangles.
		Assert.Equal(64, circle.VertexCount);
		Assert.Equal(62 * 3, circle.IndexCount);
		for (int i = 0; i < circle.VertexCount; i++) {
			Vec3 p = circle.Vertices[i].Pos;
			Assert.InRange(Point2D.calculateLength(p.X - 50, p.Y - 50), 9.95f, 10.05f);
		}

		Mesh curve = Build(b => { b.BeginFill(0xFFFFFFFF); b.MoveTo(0, 0); b.CurveTo(5, 10, 10, 0, 2); b.EndFill(); });
		Assert.Equal(3, curve.VertexCount);
		// A quadratic curve from (0,0) via (5,10) to (10,0) in two steps has the midpoint
		// 0.25·(0,0)+0.5·(5,10)+0.25·(10,0) = (5,5).
		Assert.Equal(new Vec3(5, 5, 0), curve.Vertices[1].Pos);
	}

	[Fact]
	public void NarrowClockwiseArcIsStillAFan()
	{
		Mesh mesh = Build(b => { b.BeginFill(0xFFFFFFFF); b.MoveTo(0, 0); b.DrawArc(0, 0, 10, 130, 140); b.EndFill(); });
		// An arc only 10 degrees wide, from 130 to 140, still yields 40 fan triangles.
		Assert.Equal(40 * 3, mesh.IndexCount);

		// 90 back to 0 ends at angle 0, right of the centre, not at 180.
		Mesh back = Build(b => { b.BeginFill(0xFFFFFFFF); b.MoveTo(0, 0); b.DrawArc(0, 0, 10, 90, 0, 2); b.EndFill(); });
		Assert.Contains(back.Vertices[..back.VertexCount], v => v.Pos.X > 9.9f);
	}
}
