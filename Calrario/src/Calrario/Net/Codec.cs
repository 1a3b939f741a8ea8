/*
 * Serialises a tree of numbers, strings, booleans, lists and dictionaries into a compact tagged
 * byte stream, and reads such a stream back. Each value starts with a one-byte tag. Numbers that
 * fit in one byte are folded into the tag itself. Dictionary keys are written once, XOR-masked,
 * and later appearances send only their index. The key table in Keys is shared by the encode and
 * decode paths and is cleared at the start of every top-level call, so indices are valid only
 * within one message.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace Calrario.Net
{
	public class Codec  {
		public const int INT   = 0;
		public const int SHORT = 1;
		public const int LONG  = 2;
		public const int LIST  = 3;
		public const int OBJECT= 4;
		public const int TRUE  = 5;
		public const int FALSE = 6;
		public const int UTF   = 7;
		public const int NULL  = 8;
		public const int UTF8  = 9;
		public const int EMPTYSTR = 10;

		/// <summary>
		/// Key table for the current message: a key's position here is the id written for its later
		/// repeats, and encoder and decoder must add keys in the same order.
		/// </summary>
		List<string> Keys = new List<string>();

		/// <summary>
		/// Writes a dictionary key: a full masked form the first time it appears in this message,
		/// otherwise just its index in Keys.
		/// </summary>
		private void EncodeKey(string key, Velleza.ByteArray bytes)
		{
			int keyId = Keys.IndexOf(key);
			if (keyId==-1) 
			{
				keyId = Keys.Count;
				Keys.Add(key);
				// The high bit marks a new key and the low seven bits carry its length, e.g. a
				// 3-character key gives 0x83; the first character follows unmasked and serves as
				// the XOR mask for the rest.
				bytes.writeByte(0x80 | key.Length);
				int xorkey = key[0];
				bytes.writeByte(xorkey);
				for (int i=1; i<key.Length; i++)
					bytes.writeByte(key[i]^xorkey);
			} 
			else 
			{
				// Repeat key: its index is written as a bare byte, which DecodeKey reads back as
				// an index because it is below 0x80.
				bytes.writeByte(keyId);
			}

		}

		/// <summary>
		/// Reverses EncodeKey. id is the already-read first byte; a value of 0x80 or more means a
		/// new key of length id&amp;0x7f, which is unmasked and appended to Keys so later index
		/// bytes resolve to it.
		/// </summary>
		private string DecodeKey(int id, Velleza.ByteArray bytes)
		{
			if (id >= 0x80) 
			{			
				int len = id&0x7f;
				int xorkey = bytes.readByte();
				string decodedKey = "" + ((char)xorkey);
				for (int i=0; i<len-1; i++) 
					decodedKey += ((char)(bytes.readByte() ^ xorkey));
				Keys.Add(decodedKey);
				return decodedKey;
			}
			else
				return Keys[id];
		}
	
		
		/// <summary>
		/// Encodes one value into a fresh ByteArray prefixed by a two-byte big-endian payload
		/// length, e.g. a 300-byte body gives 0x01 0x2C.
		/// </summary>
		public Velleza.ByteArray encode(object input) 
		{
			Velleza.ByteArray output = Velleza.ByteArray.Get();
			output.writeShort(0);	// reserved for size


			// Clearing the key table here keeps key indices starting at zero for each message,
			// matching decode.
			Keys.Clear();
			internalEncode(input, output);

			// The two placeholder bytes are excluded from the length that is patched into them.
			int size = output.Length - 2;
			output.setByte(0, (size>>8)&0xff);
			output.setByte(1, (size>>0)&0xff);

			return output;
		}
        
		/// <summary>
		/// Writes any integral or floating number and returns false for other types. Floats and
		/// doubles are truncated to long first, so 3.9 is sent as 3.
		/// </summary>
		static bool encodeNumber(object input, Velleza.ByteArray output) 		
		{
			bool isNumber =false;
			long intvalue = 0;
			if (input is int) { intvalue = (int)input; isNumber = true; } else 
			if (input is short){ intvalue = (short)input; isNumber = true; } else 
			if (input is byte) { intvalue = (byte)input; isNumber = true; } else 
			if (input is float) { intvalue = (long)(float)input; isNumber = true; } else 
			if (input is long) { intvalue = (long)input; isNumber = true; } else 
			if (input is double) { intvalue = (long)(double)input; isNumber = true; } 

			if (isNumber) {
				// Values 0 to 244 become a single byte of value+11, e.g. 5 is written as 16, above
				// every tag constant; internalDecode's default branch subtracts 11 again.
				if (intvalue >= 0 && intvalue < 0xff - EMPTYSTR) {
					output.writeByte((int)(intvalue + EMPTYSTR + 1));
				} else
				if (intvalue >= 0 && intvalue < 0xffff) {
					output.writeByte(SHORT);
					output.writeShort((int)intvalue);
				} else
				if (intvalue >= int.MinValue && intvalue <= int.MaxValue) {
					output.writeByte(INT);
					output.writeInt((int) intvalue);
				} else {
					output.writeByte(LONG);
					output.writeLong(intvalue);
				}
				return true;
			}			

			return false;
		}		

		/// <summary>
		/// Recursive writer for one value. A null gets only the NULL tag, because it matches none
		/// of the type checks below.
		/// </summary>
		void internalEncode(object input, Velleza.ByteArray output) 
		{	
			if ( input == null )
			{
				output.writeByte(NULL);
			}
			if (encodeNumber(input, output))
			{}
			else 
			if (input is string) 
			{
				string str = (string)input;
				if (str.Length==0)
				{
					output.writeByte(EMPTYSTR);
					return;
				}
				byte[] utf8Bytes = Encoding.UTF8.GetBytes(str.ToCharArray());
				// Short strings store length-1 in one byte, so 1 to 256 bytes would fit; longer
				// ones use a two-byte length.
				if (utf8Bytes.Length<256)
				{
					output.writeByte(UTF8);
					output.writeByte(utf8Bytes.Length-1);				
				}
				else
				{
					output.writeByte(UTF);
					output.writeShort(utf8Bytes.Length);				
				}
				
				output.WriteBytes(utf8Bytes, 0, utf8Bytes.Length);
			} else
			if (input is bool) 
			{
				output.writeByte((bool) input ? TRUE : FALSE);
			} else 
			if (input is IList) 
			{
				output.writeByte(LIST);
				IList list = (IList)input;
				output.writeShort(list.Count);
				for (int i=0; i<list.Count; i++)
					internalEncode(list[i], output);
			} else 
			if (input is IDictionary) 
			{
				
					IDictionary dict  = (IDictionary)input;
					int dictSize		= dict.Keys.Count;
					output.writeByte(OBJECT);
					// The entry count is written as a single byte.
					output.writeByte(dictSize);
					foreach (object key in dict.Keys) 
					{
						EncodeKey(key.ToString(), output);
						internalEncode(dict[key], output);
					}		
			} 
		}

		/// <summary>
		/// Reads one value from the current position of input, starting with a fresh key table. The
		/// caller positions input, since the size header written by encode is not consumed here.
		/// </summary>
		public object decode(Velleza.ByteArray input) 
		{
			Keys.Clear();
			return internalDecode(input);
		}

		object internalDecode(Velleza.ByteArray input) 
		{
			int type = input.readByte();
			
			switch(type) {
			case NULL:
				return null;
			case SHORT:
				return input.readShort();
			case INT:
				return input.readInt();
			case EMPTYSTR:
				return "";
			case UTF8: {
				int sz_ = input.readByte();
				return input.ReadUTF(sz_+1 );
			}
			case UTF: {
				int sz_ = input.readShort();
				return input.ReadUTF(sz_);
			}
			case TRUE:
				return true;
			case FALSE:
				return false;
			case LONG:
				return input.readLong();
			case LIST: 
			{
				int size = input.readShort();
				List<object> list = new List<object>(size);
				for (int i=0; i<size; i++)
					list.Add(internalDecode(input));
				return list;
			}
			case OBJECT: 
			{
				int dicsize = input.readByte();
				Velleza.Dynamic dict  = new Velleza.Dynamic();
				for (int i=0; i<dicsize; i++)
				{
					// The byte is masked to 0–255 so DecodeKey can test the new-key bit.
					string key = DecodeKey(input.readByte()&0xff, input);			
					dict[key] = internalDecode(input);
				}
				return dict;
			}
			default:
				// Any other tag is a small number packed by encodeNumber, e.g. tag 16 gives 5.
				return (type - EMPTYSTR - 1);
				
			}
		}

		/// <summary>
		/// Reads a masked string of count characters in the same layout as a new key in DecodeKey,
		/// but does not add it to Keys.
		/// </summary>
		static string decodeXorKey(Velleza.ByteArray input, int count) 
		{
			int xorkey = input.readByte();
			string str = "" + ((char)xorkey);
			for (int i=0; i<count-1; i++)
				str += ((char)(input.readByte() ^ xorkey));
			return str;
		}

		
	}
}
