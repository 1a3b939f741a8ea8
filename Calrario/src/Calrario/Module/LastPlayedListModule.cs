/*
 * Fills the list with the most recent last-played friends, capped first by the social model's
 * store limit and then by MaxCount. Example: 120 stored, a store limit of 100 and MaxCount 90 show
 * 90 entries. LastPlayedCount is published even when there is no list binding; OnLoaded fires only
 * when there is one.
 */
using Velleza;
using Calrario.Model;
using System;
using System.Collections.Generic;

namespace Calrario.Module
{
    public class LastPlayedListModule : ListModule
    {
        public Binding LastPlayedCount = new Binding();
        public int MaxCount = 90;
        public System.Action<Sprite2D> OnLoaded;
        public const string LastPlayedListTag = "LastPlayedListModule:LastPlayed";

        public override void Init()
        {
            SetupListBinding(LastPlayedListTag);
            var storedCount = Math.Min(GlobalModel.socialModel.lastPlayed.Count, GlobalModel.socialModel.LastPlayedStoreLimit);
            List<FriendModel> lastPlayed = GlobalModel.socialModel.lastPlayed.GetRange(0, Math.Min(MaxCount, storedCount));
            LastPlayedCount.Value = lastPlayed.Count;
            if (ListBinding != null)
            {
                ListBinding.Value = lastPlayed;
                OnLoaded?.Invoke(this);
            }
        }
    }
}
