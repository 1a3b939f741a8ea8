/*
 * Small math types plus a reusable list. Point2D and the vectors hold coordinates, Mat4x4 moves a
 * Vec3 by a matrix, and Mathf wraps System.Math in float with trigonometry in degrees. Bag keeps
 * its items across Clear, so refilling it reuses them instead of allocating.
 */
using System;

namespace Velleza
{
	public class Point2D
	{
		public float x;
		public float y;

		public void setTo(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static float calculateLength(float dx, float dy) {
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}
	}

	public struct Vec2
	{
		public static readonly Vec2 Zero = new Vec2();

		public float X, Y;
	}

	public struct Vec3
	{
		public float X, Y, Z;

		public Vec3(float x, float y, float z) {
			X = x;
			Y = y;
			Z = z;
		}
	}

	/// <summary>A 4x4 matrix, row-major, applied to column vectors.</summary>
	public class Mat4x4
	{
		public static readonly Mat4x4 ID = new Mat4x4(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });

		public readonly float[] M;

		/// <summary>
		/// The array is kept, not copied, so later writes to it change the matrix; Transform reads
		/// entries 0 to 11.
		/// </summary>
		public Mat4x4(float[] m) {
			M = m;
		}

		/// <summary>
		/// The vector is taken with w = 1, so M[3], M[7] and M[11] add a translation and the bottom
		/// row is never read.
		/// </summary>
		public Vec3 Transform(Vec3 v) {
			return new Vec3(M[0] * v.X + M[1] * v.Y + M[2] * v.Z + M[3],
				M[4] * v.X + M[5] * v.Y + M[6] * v.Z + M[7],
				M[8] * v.X + M[9] * v.Y + M[10] * v.Z + M[11]);
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}

		public static float Abs(float value) {
			return Math.Abs(value);
		}

		public static float Min(float a, float b) {
			return Math.Min(a, b);
		}

		public static float Max(float a, float b) {
			return Math.Max(a, b);
		}

		public static long Max(long a, long b) {
			return Math.Max(a, b);
		}

		public static float CosDeg(float degrees) {
			return (float)Math.Cos(degrees * Math.PI / 180);
		}

		public static float SinDeg(float degrees) {
			return (float)Math.Sin(degrees * Math.PI / 180);
		}
	}

	/// <summary>
	/// A growable list that keeps its items on Clear: Add() hands back the item left in the next slot,
	/// or a new one, so builders can refill it without allocating.
	/// </summary>
	public class Bag<T> where T : class, new()
	{
		T[] _items;
		int _count;

		public Bag(int capacity) {
			// A capacity below 1 becomes 1, so _Grow's doubling can never stay at zero.
			_items = new T[Math.Max(capacity, 1)];
		}

		public int Count => _count;

		/// <summary>
		/// Bounded by the array, not by Count: reads past Count give kept items or null.
		/// </summary>
		public T this[int index] {
			get { return _items[index]; }
			set { _items[index] = value; }
		}

		/// <summary>The last item, or null when empty.</summary>
		public T Last => _count == 0 ? null : _items[_count - 1];

		/// <summary>
		/// After Clear, the item returned still holds its old field values, so the caller must
		/// reset them.
		/// </summary>
		public T Add() {
			_Grow();
			if (_items[_count] == null)
				_items[_count] = new T();
			return _items[_count++];
		}

		public void Add(T item) {
			_Grow();
			_items[_count++] = item;
		}

		public void Clear() {
			_count = 0;
		}

		void _Grow() {
			// Doubles when full, for example from 4 slots to 8.
			if (_count == _items.Length)
				Array.Resize(ref _items, _items.Length * 2);
		}
	}
}
