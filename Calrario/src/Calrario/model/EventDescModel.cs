/*
 * Gives event descriptions a name, a numeric id and a text read from the JSON keys "name", "id"
 * and "desc", plus one static list that all callers share.
 */
using Velleza;
using System.Collections.Generic;

namespace Calrario.Model
{
    public class EventDescModel : JsonModel
    {
        /// <summary>
        /// Static and created empty, so every caller reads and fills the same list; nothing in this
        /// class adds to it.
        /// </summary>
        public static List<EventDescModel> EventDescs { get; set; } = new List<EventDescModel>();

        public string Name;
        public int Id;
        public string Desc;

        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            Name = json.ToString("name");
            Id = json.ToInt("id");
            Desc = json.ToString("desc");
        }
    }
}
