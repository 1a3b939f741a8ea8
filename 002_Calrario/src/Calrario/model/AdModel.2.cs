using System.Collections.Generic;
using Velleza;

namespace Calrario.Model
{
    /// <summary>
    /// Ad reward amount and text, stored in a static map by type.
    /// </summary>
    public class AdModel
    {
        public long Amount { get; internal set; }
        public string Text { get; internal set; }

        public AdModel(long amount, string text)
        {
            Amount = amount;
            Text = text;
        }

        private static Dictionary<string, AdModel> _adMap = new Dictionary<string, AdModel>();

        /// <summary>
        /// Adding the same type again replaces the earlier entry instead of throwing.
        /// </summary>
        public static void Add(string type, AdModel model)
        {
            _adMap.Remove(type);
            _adMap.Add(type, model);
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public static AdModel Get(string id)
        {
            if (_adMap.TryGetValue(id, out AdModel model))
            {
                return model;
            }
            return null;
        }
    }
}
