/*
 * Two JSON models. The first holds a player's progress on one achievement, read from the short
 * keys "i" and "c". The second holds an achievement's definition: id, name, description and money
 * reward. Its Completed property is not read from JSON.
 */
using Velleza;

namespace Calrario.Model
{
    public class AchievementModel : JsonModel
    {
        public int id;
        public int Completed;

        public override void Deserialize(object json)
        {
            // Returning before base.Deserialize on null leaves every field at its previous value.
            if (json == null) return;

            base.Deserialize(json);
            id = json.ToInt("i");
            Completed = json.ToInt("c");
        }
    }

    public class AchievementListModel : JsonModel
    {
        public int id;
        public string name;
        public string desc;
        public long money;
        public bool Completed { get; set; }

        public override void Deserialize(object json)
        {
            if (json == null) return;
            base.Deserialize(json);
            id = json.ToInt("id");
            name = json.ToString("name");
            desc = json.ToString("desc");
            money = json.ToLong("money");
        }
    }
}
