/*
 * Keeps a string-keyed cache in a doubly linked list, ordered from least recently used at first to
 * most recently used at last, with a dictionary for lookup. get and set move an entry to the end,
 * and set evicts from the front when the cache is full.
 */
using System.Collections.Generic;

namespace Velleza.Util
{
	public class LRUCacheItem
	{
		public object value;
		public LRUCacheItem next;
		public LRUCacheItem prev;
		public int bytes;
		public string key;
	}

	class LRUCache<V>
	{
        Dictionary<string, LRUCacheItem> map;
		int maxItems;
		int maxBytes;
		LRUCacheItem first;
		LRUCacheItem last;
		int count;
		int bytesCount;

		public LRUCache(int maxItems, int maxBytes)
		{
			this.map = new Dictionary<string, LRUCacheItem>();
			this.maxBytes = maxBytes;
			this.maxItems = maxItems;
		}
		public void set(string key, V value, int bytes = 0)
		{
			// At most one entry is evicted per call, before the new value goes in, so the byte
			// total can exceed maxBytes until later sets; e.g. with maxItems 2 holding A and B,
			// setting C drops A.
			if (count >= maxItems || bytesCount > maxBytes)
            {
				evict();
			}


			if (map.ContainsKey(key))
			{
				// Updating a key keeps the byte size recorded when it was first added.
				LRUCacheItem item = map[key];
				item.value = value;
				bringToTop(item);
				return;
			}
			var child = new LRUCacheItem();
			child.value = value;
			child.bytes = bytes;
			child.key = key;

			if (count == 0)
			{
				first = last = child;
                child.next = null;
                child.prev = null;
			}
			else
			{
				last.next = child;
				child.prev = last;
				last = child;
				last.next = null;
			}
			map[key] = child;
			count++;
			bytesCount = bytesCount + bytes;
		}

		void evict()
		{
			if (count == 0)
				return;
			// Removes the least recently used entry and takes its bytes off the total.
			LRUCacheItem toDelete = first;
			bytesCount -= toDelete.bytes;
			map.Remove(toDelete.key);

			first = first.next;
			count--;
			if (first != null)
				first.prev = null;

			toDelete.value = null;
			toDelete = null;
		}

		public V get(string key)
		{
			LRUCacheItem item = null;
			map.TryGetValue(key, out item);
			if (item == null)
				return default(V);
			bringToTop(item);
			return (V)item.value;
		}

		/// <summary>
		/// Unlinks the node, fixing first or last when it was at an end, then appends it as last.
		/// </summary>
		public void bringToTop(LRUCacheItem child)
		{
			if (child == last) return;
			if (child.prev == null)
				first = first.next;
			if (child.next == null)
				last = last.prev;
			if (child.prev != null)
				child.prev.next = child.next;
			if (child.next != null)
				child.next.prev = child.prev;
			child.next = null;
			if (first == null)
			{
				first = last = child;
				child.prev = null;
			}
			else
			{
				last.next = child;
				child.prev = last;
				last = child;
			}
		}
	}
}
