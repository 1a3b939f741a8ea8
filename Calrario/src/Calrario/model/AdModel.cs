/*
 * A static registry, shared by the whole process, that maps an ad type string to its reward amount
 * and text.
 */
using System.Collections.Generic;

namespace Calrario.Model
{
    public class AdModel
    {
        private static Dictionary<string, AdModel> _adMap = new Dictionary<string, AdModel>();

        public long Amount { get; internal set; }
        public string Text { get; internal set; }

        public AdModel(long amount, string text)
        {
            Amount = amount;
            Text = text;
        }

        public static void Add(string type, AdModel model)
        {
            // Removing first means that adding a type again replaces its entry instead of throwing
            // on a duplicate key.
            _adMap.Remove(type);
            _adMap.Add(type, model);
        }

        public static AdModel Get(string id)
        {
            AdModel model;

            // An unknown id gives null; a null id makes the Dictionary throw.
            if (_adMap.TryGetValue(id, out model))
                return model;
            return null;
        }
    }
}
