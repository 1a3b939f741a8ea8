/*
 * Low-level helpers for reading text: ASCII hex digits, #-prefixed colors packed into a 32-bit
 * ARGB value, literal matching at an offset, and whitespace skipping.
 */
namespace Velleza.Util
{
    public static class Parser
    {
        public static bool isHexChar(int code)
        {
            // Accepts the ASCII codes for 0-9, a-f and A-F.
            if (code < 48 || code > 57)
            {
                if (code < 97 || code > 102)
                {
                    return code >= 65 && code <= 70;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks only the leading # and the first and last digits, not the ones in between.
        /// </summary>
        public static bool isColor(string str)
        {
            return (str != null
                && str.Length > 1
                && str[0] == '#'
                && isHexChar(str[1])
                && isHexChar(str[str.Length - 1]));
        }

        /// <summary>
        /// Expects a valid hex digit: a-f and A-F give 10-15 and digits give their value; other
        /// input is not rejected.
        /// </summary>
        public static int hexCharToNumber(int code)
        {
            if (code >= 97)
            {
                return code - 97 + 10;
            }
            else if (code >= 65)
            {
                return code - 65 + 10;
            }
            else
            {
                return code - 48;
            }
        }

        /// <summary>
        /// p and len select a slice of str whose first character is the #; len -1 uses the whole
        /// string.
        /// </summary>
        public static uint parseColor(string str, int p = 0, int len = -1)
        {
            if (len == -1)
            {
                len = str.Length;
            }

            uint r;
            uint g;
            uint b;
            uint color;
            // A short form such as "#f80" repeats each nibble, giving 0xFFFF8800 with full alpha.
            if (len == 4)
            {
                r = (uint)Parser.hexCharToNumber(str[p + 1]);
                r |= r << 4;
                g = (uint)Parser.hexCharToNumber(str[p + 2]);
                g |= g << 4;
                b = (uint)Parser.hexCharToNumber(str[p + 3]);
                b |= b << 4;
                color = 0xff000000 | (r << 16) | (g << 8) | b;
            }
            else
            {
                int end = p + len;
                p++;
                uint argb;
                int shift;
                // Nine characters ("#AARRGGBB") start at the top nibble, with alpha taken from the
                // text, e.g. "#80FF0000" gives 0x80FF0000; shorter ones start below alpha, which
                // stays 0xFF, e.g. "#FF0000" gives 0xFFFF0000.
                if (len > 7)
                {
                    shift = 28;
                    argb = 0;
                } 
                else
                {
                    shift = 20;
                    argb = 0xff000000;
                }
                while (p < end)
                {
                    var digit = Parser.hexCharToNumber(str[p++]);
                    argb |= (uint)(digit << shift);
                    shift -= 4;
                }
                color = argb;
            }

            return color;
        }

        public static bool checkStr(string str, int start, string check)
        {
            // Returns false, rather than reading past the end, when check does not fit.
            if ((start + check.Length) > str.Length)
            {
                return false;
            }

            for (int i = 0; i < check.Length; i++)
            {
                if (str[start + i] != check[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static int skipWhitespace(string str, int start)
        {
            for (; start < str.Length; ++start)
            {
                char c = str[start];
                // Space and every control character below it count as whitespace; the result is
                // the index of the first other character, or the length.
                if (c > ' ')
                    break;
            }
            return start;
        }
    }
}
