/*
 * Reuses buffers through a locked static pool: Get pops one or makes a 1024-byte buffer, and
 * Release clears it and pushes it back, so a released buffer may be handed to the next caller.
 * Reads check Available first and throw IndexOutOfRangeException rather than read stale bytes past
 * Length, while writes grow Buffer instead.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Velleza
{
	/// <summary>
	/// A growable big-endian byte buffer: writers append at Length, readers consume from Position.
	/// </summary>
	public class ByteArray
	{
		private static readonly Stack<ByteArray> pool = new Stack<ByteArray>();

		public byte[] Buffer;
		public int Length { get; set; }
		public int Position { get; set; }
		public int Capacity => Buffer.Length;
		public int Available => Length - Position;

		public ByteArray(int capacity) {
			// At least 16 bytes, so the doubling in EnsureCapacity always starts from a nonzero
			// size.
			Buffer = new byte[Math.Max(capacity, 16)];
		}

		/// <summary>An empty buffer from the pool; hand it back with Release once it is sent.</summary>
		public static ByteArray Get() {
			lock (pool) {
				if (pool.Count > 0) return pool.Pop();
			}
			return new ByteArray(1024);
		}

		public static void Release(ByteArray bytes) {
			if (bytes == null) return;
			bytes.Clear();
			lock (pool) pool.Push(bytes);
		}

		/// <summary>Makes room for at least freeBytes more bytes after Length.</summary>
		public void EnsureCapacity(int freeBytes) {
			if (Capacity - Length >= freeBytes) return;
			// Doubles, unless the request needs more: Capacity 16, Length 10 and 30 free bytes
			// give max(32, 40) = 40.
			byte[] bigger = new byte[Math.Max(Capacity * 2, Length + freeBytes)];
			Array.Copy(Buffer, bigger, Length);
			Buffer = bigger;
		}

		public void Clear() {
			Length = 0;
			Position = 0;
		}

		public void writeByte(int value) {
			EnsureCapacity(1);
			// The cast keeps only the low 8 bits, so callers pass shifted values unmasked; 0x1234
			// as a short writes 0x12, then 0x34.
			Buffer[Length++] = (byte)value;
		}

		public void writeShort(int value) {
			writeByte(value >> 8);
			writeByte(value);
		}

		public void writeInt(int value) {
			writeShort(value >> 16);
			writeShort(value);
		}

		public void writeLong(long value) {
			writeInt((int)(value >> 32));
			writeInt((int)value);
		}

		public void WriteBytes(byte[] bytes, int offset, int count) {
			EnsureCapacity(count);
			Array.Copy(bytes, offset, Buffer, Length, count);
			Length += count;
		}

		public void setByte(int position, int value) {
			Buffer[position] = (byte)value;
		}

		private void Need(int count) {
			if (Available < count) throw new IndexOutOfRangeException("read past the end of the buffer");
		}

		/// <summary>An unsigned byte, 0..255.</summary>
		public int readByte() {
			Need(1);
			return Buffer[Position++];
		}

		/// <summary>An unsigned 16-bit value.</summary>
		public int readShort() {
			Need(2);
			int value = (Buffer[Position] << 8) | Buffer[Position + 1];
			Position += 2;
			return value;
		}

		public int readInt() {
			Need(4);
			// C# evaluates operands left to right, so the first short read is the high half; a set
			// top bit makes the int negative.
			return (readShort() << 16) | readShort();
		}

		public long readLong() {
			Need(8);
			// The low half goes through uint so that its sign bit does not fill the upper 32 bits
			// with ones.
			return ((long)readInt() << 32) | (uint)readInt();
		}

		public string ReadUTF(int byteCount) {
			Need(byteCount);
			string text = Encoding.UTF8.GetString(Buffer, Position, byteCount);
			Position += byteCount;
			return text;
		}
	}
}
