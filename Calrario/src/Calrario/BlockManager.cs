/*
 * Keeps an in-memory list of blocked player ids: FetchBlockedIds replaces it with the server's
 * list, while AddId and RemoveId edit it in place and ask the controller to refresh its
 * blocked-list view.
 */
using System;
using System.Collections.Generic;

namespace Calrario
{
    public static class BlockManager
    {
        public static List<float> BlockedIds = new List<float>();

        /// <summary>
        /// Declared async void, so callers cannot await it; a null reply leaves the current list
        /// unchanged.
        /// </summary>
        public static async void FetchBlockedIds()
        {
            var ids = await Net.Api.GetBlockedPlayerIds();
            if (ids == null)
            {
                return;
            }
            SetBlockedIds(ids);
        }

        public static void SetBlockedIds(List<float> blockedIds)
        {
            if (blockedIds == null)
                return;
            BlockedIds = blockedIds;
        }

        public static void AddId(float id)
        {
            if (!BlockedIds.Contains(id))
            {
                BlockedIds.Add(id);
                CalrarioController.instance.refreshBlockedList();
            }
               
        }

        public static void RemoveId(float id)
        {
            // The refresh runs even when the id was not in the list.
            BlockedIds.Remove(id);
            CalrarioController.instance.refreshBlockedList();
        }

        public static bool IsBlocked(float id)
        {
            return BlockedIds.Contains(id);
        }
    }
}
