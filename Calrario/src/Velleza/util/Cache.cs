/*
 * Keeps one process-wide, string-keyed table of objects with no expiry; setCache and clear return
 * the value previously stored under the key, or null.
 */
using System;
using System.Collections.Generic;

namespace Velleza.Util
{
    public class Cache
    {
       public static bool hasCacheKey(string key)
        {
            return cache.ContainsKey(key);
		}
		/// <summary>
		/// Throws KeyNotFoundException for a missing key, so check hasCacheKey first.
		/// </summary>
		public static object getCache(string key)
        {
            return cache[key];
		}
		public static object setCache(string key, object value, int timeout = -1)
        {
			// Any timeout other than -1 throws.
			if (timeout != -1) throw new Exception("timeout not supported");

            object last;
            cache.TryGetValue(key, out last);
            cache[key] = value;
            return last;
		}
		public static object clear(string key)
        {
			object last;
			cache.TryGetValue(key, out last);
			cache.Remove(key);
			return last;
		}

		static Dictionary<string, object> cache = new Dictionary<string, object>();
    }
}
