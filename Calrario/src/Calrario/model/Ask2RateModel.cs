/*
 * Reads the rating flag from JSON: after the base deserialization, the "isRated" key fills
 * RatedBefore, and a null input leaves the default false.
 */
using Velleza;

namespace Calrario.Model
{
    public class Ask2RateModel : JsonModel
    {
        public bool RatedBefore { get; set; }

        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            RatedBefore = json.ToBool("isRated");
        }
    }
}
