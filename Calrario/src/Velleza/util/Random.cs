/*
 * Shared pseudo-random source built on a linear congruential step over one static seed, taken once
 * from System.Random; every helper draws from NextFloat.
 */
using System;

namespace Velleza.Util
{
    public static class Random
    {
        static int _seed = new System.Random().Next();

        public static bool Bool() {
			return NextFloat() < 0.5;
		}

		public static int Int(int from, int to)
        {
            // Truncates toward zero, so to is reached only when NextFloat is exactly 1.
            return (int)(from + (to - from) * Random.NextFloat());
        }

		public static float Float(float from, float to)
        {
            return from + (to - from) * Random.NextFloat();
        }

        public static string String(int length, string charactersToUse = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789")
        {
            string randomString = "";
            for (int i = 0; i < length; i++)
                randomString += charactersToUse[Math.Min(Int(0, charactersToUse.Length), charactersToUse.Length - 1)];
            return randomString;
        }

        public static int NextInt() {
            _seed = 214013 * _seed + 2531011;
            // Keeps bits 16 to 30 of the seed, so results run from 0 to 32767.
            return (_seed >> 16) & 0x7FFF;
        }
        
        public static float NextFloat() {
            // 32767 maps to exactly 1, so the range includes both ends.
            return NextInt() / (float)0x7FFF;
        }
    }
}
