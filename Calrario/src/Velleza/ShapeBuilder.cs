/*
 * Turns vector drawing calls into one triangle mesh. Drawing calls append to a shared point list,
 * and each fill group holds lines that are index ranges into that list; LineStyle, BeginFill,
 * EndFill and MoveTo close the current line at the last point and open a new one there. Build
 * closes the open line, then each group emits stroke quads for lines with a width and, for fill
 * groups, an ear-clipped triangulation of each path, into growing vertex and index arrays that are
 * copied into the mesh. Only Clear resets the points and counts, and the scratch points and ear
 * list are static and shared by every instance.
 */
using System;
using System.Collections.Generic;

namespace Velleza
{
	using Graphics;

	// flash-like vector drawing that builds triangle meshes
	public class ShapeBuilder
	{
		/////////////////////////////////// Fill //////////////////////////////////
		class Fill
		{
			public Color Color;
			/// <summary>
			/// Lines are point-index ranges into the builder's Points, and a new group starts with
			/// one line at the current pen point.
			/// </summary>
			public Bag<Line> Lines = new Bag<Line>( 16 );
			/// <summary>
			/// True for groups opened by BeginFill; other groups only produce strokes.
			/// </summary>
			public bool IsFill;

			public bool IsEmpty()
			{
				if ( Lines.Count == 0 )
					return true;

				return Lines[ 0 ].IsEmpty();
			}

			public void Build( ShapeBuilder builder )
			{
				Bag<Point2D> points = builder.Points;
				for ( int j = 0; j < Lines.Count; j++ ) {
					Line line = Lines[ j ];
					// A line whose end equals its start has no segment and is skipped.
					if ( line.Begin == line.End )
						continue;

					int lineBegin = line.Begin;
					int lineEnd = line.End;
					// A path whose last point repeats its first is closed: a square drawn as 5
					// points at indices 0..4 has its end dropped to 3, leaving four distinct
					// corners.
					bool loop = points[ lineBegin ].x == points[ lineEnd ].x && points[ lineBegin ].y == points[ lineEnd ].y;
					if ( loop )
						lineEnd--;

					// Zero-width lines add no stroke but can still be filled.
					if ( line.Width > 0 )
						Line.GetTriangles( builder, lineBegin, lineEnd, line, loop );

					// At least three distinct points are needed to form a polygon.
					if ( IsFill && ( lineEnd - lineBegin ) > 1 ) {
						int l0 = line.Begin;
						int l1 = line.End;
						if ( loop )
							l1--;	

						int count = l1 - l0 + 1;

						// A clockwise path (negative area) is reversed in place over its whole
						// range, repeated end point included, so triangulation sees
						// counter-clockwise winding, which its convexity test assumes.
						if ( GetArea( points, l0, count ) < 0 )
							for ( int i = 0; i < ( line.End - line.Begin + 1 ) / 2; i++ ) { // reverse the buffer
								Point2D temp = points[ line.Begin + i ];
								points[ line.Begin + i ] = points[ line.End - i ];
								points[ line.End - i ] = temp;
							}

						// Triangulate's local indices 0..count-1 are offset by this base to
						// address the vertices added just below.
						int vnum = builder.VertexCount;

						// add the line points as triangle anchors
						for ( int l = 0; l < count; l++ )
							builder.AddVertex( points[ l0 + l ].x, points[ l0 + l ].y, Color );
						
						Triangulate( builder, builder.Points, l0, count, vnum );
					}
				}
			}
		}

		/////////////////////////// Line //////////////////////////////////
		class Line
		{
			public int Begin;
			/// <summary>
			/// End stays -1 until _EndLine sets it to the index of the last point added.
			/// </summary>
			public int End = -1;
			public float Width = 0;
			public Color Color;

			public bool IsEmpty()
			{
				// An ended line whose end is still its start point received no points.
				return Begin == End;
			}

			public void Set( int begin, float width, Color color )
			{
				Begin = begin;
				End = -1;
				Width = width;
				Color = color;
			}

			/// <summary>
			/// Adds exactly two vertices at corner i1, first on the + offset side and then on the -
			/// side, each where the offset edges of the incoming and outgoing segments meet.
			/// </summary>
			public static void AddJoint( ShapeBuilder builder, int i0, int i1, int i2, Line line )
			{
				Bag<Point2D> points = builder.Points;
				float x0 = points[ i0 ].x;
				float y0 = points[ i0 ].y;
				float x1 = points[ i1 ].x;
				float y1 = points[ i1 ].y;
				float x2 = points[ i2 ].x;
				float y2 = points[ i2 ].y;
				float alen = 0.5f * line.Width / Point2D.calculateLength( x0 - x1, y0 - y1 );
				float blen = 0.5f * line.Width / Point2D.calculateLength( x1 - x2, y1 - y2 );
				// Offsets are perpendicular to each segment and scaled to half the width: a
				// segment from (0,0) to (10,0) with width 2 gives alen 0.1 and offset (0,1).
				float dx = alen * ( y0 - y1 );
				float dy = -alen * ( x0 - x1 );
				float ex = blen * ( y1 - y2 );
				float ey = -blen * ( x1 - x2 );

				// Detect colinear segments
				//
				// skip adding joint if colinear segments (inner corner == outer edge)
				if ( Mathf.Abs( dx - ex ) + Mathf.Abs( dy - ey ) < 1e-7 ) {
					builder.AddVertex( x1 + dx, y1 + dy, line.Color );
					builder.AddVertex( x1 - dx, y1 - dy, line.Color );
					return;
				}

				// The static scratch points are overwritten on each call.
				a1.setTo( x0 + dx, y0 + dy );
				a2.setTo( x1 + dx, y1 + dy );
				b1.setTo( x1 + ex, y1 + ey );
				b2.setTo( x2 + ex, y2 + ey );
				// Parallel offset edges, where the path turns back on itself, have no intersection;
				// the corner's own offset point stands in for it.
				if ( !GetLineIntersection( a1, a2, b1, b2, c ) )
					c.setTo( a2.x, a2.y );

				builder.AddVertex( c.x, c.y, line.Color );

				a1.setTo( x0 - dx, y0 - dy );
				a2.setTo( x1 - dx, y1 - dy );
				b1.setTo( x1 - ex, y1 - ey );
				b2.setTo( x2 - ex, y2 - ey );
				if ( !GetLineIntersection( a1, a2, b1, b2, c ) )
					c.setTo( a2.x, a2.y );

				builder.AddVertex( c.x, c.y, line.Color );
			}

			/// <summary>
			/// Squared-off end: two vertices offset by half the width perpendicular to segment
			/// i0-i1, placed at i0 for the start of a path or at i1 for its end.
			/// </summary>
			public static void AddEnd( ShapeBuilder builder, int i0, int i1, bool start, Line line )
			{
				Bag<Point2D> points = builder.Points;
				float x0 = points[ i0 ].x;
				float y0 = points[ i0 ].y;
				float x1 = points[ i1 ].x;
				float y1 = points[ i1 ].y;
				float alen = 0.5f * line.Width / Point2D.calculateLength( x0 - x1, y0 - y1 );

				float dx = alen * ( y0 - y1 );
				float dy = -alen * ( x0 - x1 );

				if ( start ) {
					builder.AddVertex( x0 + dx, y0 + dy, line.Color );
					builder.AddVertex( x0 - dx, y0 - dy, line.Color );
				} else {
					builder.AddVertex( x1 + dx, y1 + dy, line.Color );
					builder.AddVertex( x1 - dx, y1 - dy, line.Color );
				}
			}

			/// <summary>
			/// Each path point gets a vertex pair (2k on the + side, 2k+1 on the - side), and
			/// consecutive pairs become a quad of two triangles; pcount is the number of interior
			/// points between lbeg and lend.
			/// </summary>
			public static void GetTriangles( ShapeBuilder builder, int lbeg, int lend, Line line, bool close )
			{
				int vbeg = builder.VertexCount;
				int pcount = lend - lbeg - 1;

				// A closed path mitres its first point against the last point instead of capping
				// it.
				if ( close )
					AddJoint( builder, lend, lbeg, lbeg + 1, line );
				else
					AddEnd( builder, lbeg, lbeg + 1, true, line );

				// add vertices
				for ( int j = 0; j < pcount; j++ ) {
					AddJoint( builder, lbeg + j, lbeg + j + 1, lbeg + j + 2, line );

					// The quad joins pair j (vert, vert+1) to pair j+1 added just above.
					int vert = vbeg + j * 2;

					builder.AddTriangle( vert, vert + 1, vert + 2 );
					builder.AddTriangle( vert + 1, vert + 2, vert + 3 );
				}

				// Example: a closed square with lbeg 0 and lend 3 has pcount 2 and eight vertices,
				// with four triangles from the loop and four here, the last two wrapping back to
				// the pair at vbeg.
				if ( close ) {
					AddJoint( builder, lbeg + pcount, lbeg + pcount + 1, lbeg, line );

					builder.AddTriangle( vbeg + pcount * 2, vbeg + pcount * 2 + 1, vbeg + pcount * 2 + 2 );
					builder.AddTriangle( vbeg + pcount * 2 + 1, vbeg + pcount * 2 + 2, vbeg + pcount * 2 + 3 );
					builder.AddTriangle( vbeg + pcount * 2 + 2, vbeg + pcount * 2 + 3, vbeg );
					builder.AddTriangle( vbeg + pcount * 2 + 3, vbeg, vbeg + 1 );
				} else {
					// An open path ends with a cap at lend; with only two points pcount is 0 and
					// the stroke is a single quad.
					AddEnd( builder, lbeg + pcount, lbeg + pcount + 1, false, line );

					builder.AddTriangle( vbeg + pcount * 2, vbeg + pcount * 2 + 1, vbeg + pcount * 2 + 2 );
					builder.AddTriangle( vbeg + pcount * 2 + 1, vbeg + pcount * 2 + 2, vbeg + pcount * 2 + 3 );
				}
			}
		}

		///////////////////////////////////////////////////////////

		public ShapeBuilder()
		{
			// Seeds the pen at the origin so a line can begin at Points.Count - 1 before any
			// MoveTo.
			Points.Add( new Point2D() );
			this._StartNewFill( false );
		}

		private void _StartNewFill( bool isFill )
		{
			this._EndLine();

			Fill newFill = Fills.Add();
			newFill.IsFill = isFill;
			newFill.Color = FillColor;
			newFill.Lines.Clear();
			var newLine = newFill.Lines.Add();
			// Lines begin at the last existing point, which is the current pen position.
			newLine.Begin = Points.Count - 1;
			newLine.End = -1;
			newLine.Width = LineWidth;
			newLine.Color = LineColor;
		}

		private void _EndLine()
		{
			if ( Fills.Count == 0 )
				return;

			int cur = Points.Count;

			Fill fill = this.Fills.Last;
			Line line = fill.Lines.Count > 0 ? fill.Lines.Last : null;
			// Closes the last line of the newest group at the index of the last point added.
			if ( line != null )
				line.End = cur - 1;
		}

		private void _StartLine()
		{
			int cur = Points.Count;

			Fill fill = this.Fills.Last;
			Line line = fill.Lines.Last;
			// A line that ended without gaining points is reused rather than left as an empty
			// entry.
			if ( line == null || !line.IsEmpty() )
				line = fill.Lines.Add();

			line.Set( cur - 1, this.LineWidth, this.LineColor );
		}

		public void Clear()
		{
			// LineColor and FillColor keep their previous values across Clear.
			VertexCount = TriangleCount = 0;
			Points.Clear();
			var p = Points.Add();
			p.setTo( 0, 0 );
			Fills.Clear();
			LineWidth = 0;
			this._StartNewFill( false );
		}

		public void LineStyle( float thickness = 0, uint color = 0 )
		{
			LineWidth = thickness;
			// The colour is given as a packed ARGB value.
			LineColor = Color.FromARGB( color );

			// Ending and restarting splits the path at the current point so the following segments
			// take the new style.
			this._EndLine();
			this._StartLine();
		}

		public void BeginFill( uint color )
		{
			// FillColor is set before the group opens because _StartNewFill copies it.
			FillColor = Color.FromARGB( color );
			this._StartNewFill( true );
		}

		public void EndFill()
		{
			this._StartNewFill( false );
		}

		internal void AddVertex( float x, float y, Color color )
		{
			// Capacity doubles when the array is full.
			if ( VertexCount == Vertices.Length )
				Array.Resize( ref Vertices, Vertices.Length * 2 );

			Vertices[ VertexCount ].Pos = new Vec3( x, y, 0 );
			Vertices[ VertexCount ].UV = Vec2.Zero;
			Vertices[ VertexCount ].Color = color;
			VertexCount++;
		}

		private void AddTriangle( int t1, int t2, int t3 )
		{
			// TriangleCount counts stored indices, three per triangle, and each index is stored as
			// a short.
			if ( this.TriangleCount + 3 >= Triangles.Length )
				Array.Resize( ref Triangles, Triangles.Length * 2 );

			Triangles[ TriangleCount++ ] = (short)t1;
			Triangles[ TriangleCount++ ] = (short)t2;
			Triangles[ TriangleCount++ ] = (short)t3;
		}

		private void _AddPoint( float x, float y )
		{
			var p = Points.Add();
			p.setTo( x, y );
		}

		public void MoveTo( float x, float y )
		{
			this._EndLine();
			this._AddPoint( x, y );
			this._StartLine();
		}

		public void LineTo( float x2, float y2 )
		{
			Point2D pnt = Points.Last;
			// A point equal to the last one is skipped, avoiding zero-length segments, whose
			// length AddJoint and AddEnd divide by.
			if ( pnt != null )
				if ( pnt.x == x2 && pnt.y == y2 )
					return;

			this._AddPoint( x2, y2 );
		}

		public void CurveTo( float bx, float by, float cx, float cy, int parts = 40 )
		{
			var pa = Points;
			float ax = pa.Last.x;
			float ay = pa.Last.y;

			// Raises the quadratic to a cubic by placing each control point two thirds of the way
			// from an end toward b: a (0,0), b (3,3), c (6,0) gives controls (2,2) and (4,2).
			float k = 2f / 3;
			// / "2-operand" Quadratic Curve (Canvas-style)
			this.CubicCurveTo( ax + k * ( bx - ax ),ay + k * ( by - ay ),cx + k * ( bx - cx ),cy + k * ( by - cy ), cx,cy,  parts);
		}

		public void CubicCurveTo( float bx, float by, float cx, float cy, float dx, float dy, int parts = 40 )
		{
			var pa = Points;
			float last_x = pa.Last.x;
			float last_y = pa.Last.y;

			// Note: Bezier curve generation code could use some optimization, at the expense of readability/maintanability.

			float bax = bx - last_x;
			float bay = by - last_y;
			float cbx = cx - bx;
			float cby = cy - by;
			float dcx = dx - cx;
			float dcy = dy - cy;

			// Samples t = n/parts for n = 1..parts-1 by repeated linear interpolation, then ends
			// exactly on (dx, dy); parts 40 adds 39 interior points plus the end point, fewer if
			// some repeat.
			float bLength = 1f / parts;

			for ( int n = 1; n < parts; n++ ) {
				float cur_bez_t = n * bLength;
				float bPts1X = last_x + cur_bez_t * bax;
				float bPts1Y = last_y + cur_bez_t * bay;
				float bPts2X = bx + cur_bez_t * cbx;
				float bPts2Y = by + cur_bez_t * cby;
				float bPts3X = cx + cur_bez_t * dcx;
				float bPts3Y = cy + cur_bez_t * dcy;

				float bax1 = bPts2X - bPts1X;
				float bay1 = bPts2Y - bPts1Y;
				float bax2 = bPts3X - bPts2X;
				float bay2 = bPts3Y - bPts2Y;

				float cPts1X = bPts1X + cur_bez_t * bax1;
				float cPts1Y = bPts1Y + cur_bez_t * bay1;
				float cPts2X = bPts2X + cur_bez_t * bax2;
				float cPts2Y = bPts2Y + cur_bez_t * bay2;

				float cax = cPts2X - cPts1X;
				float cay = cPts2Y - cPts1Y;
				float curvePoint_x = cPts1X + cur_bez_t * cax;
				float curvePoint_y = cPts1Y + cur_bez_t * cay;
				LineTo( curvePoint_x, curvePoint_y );
			}

			// Draw last line segment.
			LineTo( dx, dy );
		}

		public void DrawCircle( float x, float y, float r )
		{
			// Passes the diameter because DrawEllipse takes full width and height.
			this.DrawEllipse( x, y, r * 2, r * 2 );
		}

		public void DrawEllipse( float x, float y, float w, float h )
		{
			float hw = w / 2;
			float hh = h / 2;
			// Control-point factor that makes each cubic approximate a quarter ellipse; the
			// quarters run top, right, bottom, left and back to top, with 16 parts each.
			float C = 0.553f;
			this.MoveTo( x, y - hh );
			this.CubicCurveTo( x + C * hw, y - hh, x + hw, y - C * hh, x + hw, y, 16 );
			this.CubicCurveTo( x + hw, y + C * hh, x + C * hw, y + hh, x, y + hh, 16 );
			this.CubicCurveTo( x - C * hw, y + hh, x - hw, y + C * hh, x - hw, y, 16 );
			this.CubicCurveTo( x - hw, y - C * hh, x - C * hw, y - hh, x, y - hh, 16 );
		}

		public void DrawArc( float x, float y, float radius, float startAngle, float endAngle, int segments = 40 )
		{
			// Equal angles draw nothing and leave the pen where it was.
			if ( startAngle == endAngle )
				return;

			// segments+1 points are produced, angles running from 360 - startAngle to 360 - endAngle
			// by step, so e.g. 0 to 90 with 40 segments walks 2.25 degrees at a time.
			float step = ( endAngle - startAngle ) / segments;

			float angle = 360f - startAngle;
			for ( int i = 0; i <= segments; i++ ) {
				this.LineTo( x + Mathf.CosDeg( angle ) * radius,y + Mathf.SinDeg( angle ) * radius );
				angle -= step;
			}

			// Ends the line at the last arc point and leaves the pen at the centre in a new line.
			this.MoveTo( x, y );
		}

		public void Build( Mesh mesh )
		{
			// Closes the still-open last line so its End is set before the groups are read.
			this._EndLine();

			// draw lines/fills
			for ( int i = 0; i < this.Fills.Count; i++ ) {
				Fill fc = this.Fills[ i ];
				fc.Build( this );
			}

			// Counts are not reset here, so building again without Clear appends the same shapes a
			// second time.
			mesh.EnsureCapacity( VertexCount, TriangleCount );
			mesh.DrawTriangles( Mat4x4.ID, Vertices, Triangles, VertexCount, TriangleCount, 1f );
		}

		///////////////////////////////////// helpers

		public static bool GetLineIntersection( Point2D a1, Point2D a2, Point2D b1, Point2D b2, Point2D c )
		{
			// Intersects the infinite lines through a1-a2 and b1-b2 by determinants: (0,0)-(2,2)
			// with (0,2)-(2,0) gives denom -8 and c = (1,1).
			float i = a1.x - a2.x;
			float j = b1.x - b2.x;
			float k = a1.y - a2.y;
			float m = b1.y - b2.y;

			float denom = i * m - k * j;
			// Parallel or coincident lines give a zero denominator, and c is left unchanged.
			if ( denom == 0 )
				return false;

			float idiff = a1.x * a2.y - a1.y * a2.x;
			float jdiff = b1.x * b2.y - b1.y * b2.x;

			c.x = ( idiff * j - i * jdiff ) / denom;
			c.y = ( idiff * m - k * jdiff ) / denom;

			return true;
		}

		//compute area of closed loop, positive value is CCW, negative is CW
		public static float GetArea( Bag<Point2D> p, int offset, int count )
		{
			// Fewer than three points enclose nothing, so such paths are never reversed.
			if ( count < 3 )
				return 0;

			int n = count - 1;
			float a = 0.0f;
			int i;

			for ( i = 0; i < n; i++ )
				a += ( p[ i + offset + 1 ].x - p[ i + offset ].x ) * ( p[ i + offset ].y + p[ i + offset + 1 ].y );

			a += ( p[ offset ].x - p[ n + offset ].x ) * ( p[ n + offset ].y + p[ offset ].y );
			return -a * 0.5f;
		}

		static bool _Convex( Point2D a, Point2D b, Point2D c )
		{
			// Sign of the cross product at b, where zero (collinear) counts as convex; a (0,0), b
			// (1,0), c (1,1) gives 1.
			return ( ( a.y - b.y ) * ( c.x - b.x ) + ( b.x - a.x ) * ( c.y - b.y ) ) >= 0;
		}

		//returns true if every corner of the polygon is convex
		private static bool IsConvex( Bag<Point2D> p, int start, int n )
		{
			if ( n < 3 )
				return true;

			int np2 = n - 2;

			for ( int i = 0; i < np2; i++ )
				if ( !_Convex( p[ i + start ], p[ i + 1 + start ], p[ i + 2 + start ] ) )
					return false;

			// The last two corners wrap around to the start of the range.
			if ( !_Convex( p[ np2 + start ], p[ np2 + 1 + start ], p[ start ] ) )
				return false;

			if ( !_Convex( p[ np2 + 1 + start ], p[ start ], p[ start + 1 ] ) )
				return false;

			return true;
		}

		//------------------------------Triangulate--------------------------

		public static bool PointInTriangle( Point2D p, Point2D a, Point2D b, Point2D c )
		{
			// Barycentric test: z weights edge a-c and y weights edge a-b, so points on those
			// edges count as inside, while points on edge b-c, where z + y is 1, do not.
			float v0x = c.x - a.x;
			float v0y = c.y - a.y;

			float v1x = b.x - a.x;
			float v1y = b.y - a.y;

			float v2x = p.x - a.x;
			float v2y = p.y - a.y;

			float d00 = v0x * v0x + v0y * v0y;
			float d01 = v0x * v1x + v0y * v1y;
			float d02 = v0x * v2x + v0y * v2y;
			float d11 = v1x * v1x + v1y * v1y;
			float d12 = v1x * v2x + v1y * v2y;

			float invDenom = 1 / ( d00 * d11 - d01 * d01 );
			float z = ( d11 * d02 - d01 * d12 ) * invDenom;
			float y = ( d00 * d12 - d01 * d02 ) * invDenom;

			return z >= 0 && y >= 0 && ( z + y ) < 1;
		}

		//
		// Ear-clipping polygon triangulation with a fast path for convex polygons.
		//
		public static void Triangulate( ShapeBuilder builder, Bag<Point2D> p, int start, int n, int vnum )
		{
			if ( n < 3 ) // just to make sure
				return;

			if ( ShapeBuilder.IsConvex( p, start, n ) ) {
				// Fan from the first vertex: n = 4 gives triangles (vnum, vnum+1, vnum+2) and
				// (vnum, vnum+2, vnum+3).
				for ( int j = 1; j < n - 1; ++j )
					builder.AddTriangle( vnum, j + vnum, j + 1 + vnum );

				return;
			}

			// _avl holds the local indices 0..n-1 of vertices not yet clipped.
			_avl.Clear();
			for ( int i = 0; i < n; ++i )
				_avl.Add( i );

			// WLOG: triangle winding is CCW, polygon winding is CCW
			// In this case triangle winding is defined to be the direction
			// (clockwise or counterclockwise) the
			// triangle's corners appear in when enumerated in vertex-index order.

			int k = 0;  // avl index
			int count = n; // count of remaining vertices on the polygon


			while ( count > 3 ) {
				// pick 3 elements from avl starting at k
				int vi0 = _avl[ k % count ] + start;
				int vi1 = _avl[ ( k + 1 ) % count ] + start;
				int vi2 = _avl[ ( k + 2 ) % count ] + start;


				Point2D a = p[ vi0 ];
				Point2D b = p[ vi1 ];
				Point2D c = p[ vi2 ];

				// Computing the cross product of CB with BA to get the sign of sin(ABC).
				// Since we know the Points are two dimensional, the cross
				// product will only be in the k direction.
				// Therefore we only need its magnitude, not its direction.
				bool earpt = false;

				if ( ShapeBuilder._Convex( a, b, c ) ) {
					earpt = true;
					//for each point index in avl
					for ( int l = 0; l < count; l++ ) {
						int pi = _avl[ l ] + start;
						if ( pi == vi0 || pi == vi1 || pi == vi2 )
							continue;

						// A convex corner is an ear only if no other remaining point lies inside
						// it.
						if ( ShapeBuilder.PointInTriangle( p[ pi ], a, b, c ) ) {
							earpt = false;
							break;
						}
					}
				}

				if ( earpt ) {
					// Write one triangle for the points at avl[k  % count], avl[(k+1) % count], avl[(k+2) % count]
					builder.AddTriangle( vi0 - start + vnum, vi1 - start + vnum, vi2 - start + vnum );

					// Remove vertex avl[(k+1) % count]
					//
					_avl.RemoveAt( (k + 1) % count );

					// Scanning restarts from the first remaining vertex after each clipped ear.
					count--;
					k = 0;
				} else {
					// If no ear is found within 3 * count attempts, the loop gives up and the
					// final triangle is taken from the first three remaining vertices.
					if ( k++ > 3 * count )
						break;
				}
			}
			// Once three vertices remain, they form the last triangle.
			builder.AddTriangle( _avl[ 0 ] + vnum, _avl[ 1 ] + vnum, _avl[ 2 ] + vnum );
		}

		////////////////////////
		public static readonly ShapeBuilder Singleton = new ShapeBuilder();

		/// <summary>
		/// Scratch points that AddJoint reuses for the offset edges and their intersection.
		/// </summary>
		static Point2D a1 = new Point2D(), a2 = new Point2D(), b1 = new Point2D(), b2 = new Point2D(), c = new Point2D();

		Bag<Fill> Fills = new Bag<Fill>( 16 );
		Bag<Point2D> Points = new Bag<Point2D>( 16 );

		Graphics.SpriteVertex[] Vertices = new SpriteVertex[ 16 ];
		/// <summary>
		/// Holds triangle indices, not triangles.
		/// </summary>
		short[] Triangles = new short[ 6 ];

		int VertexCount, TriangleCount;
		float LineWidth;
		Color LineColor;
		Color FillColor;

		static List<int> _avl = new List<int>(); // internal list for triangulation function
	}
}
