/*
 * Reads one radio entry from JSON. It keeps a numeric id from "id" and, apart from it, a text id
 * from "radioid", along with type, stream, file and name strings.
 */
using Velleza;

namespace Calrario.Model
{
    public class RadioModel : JsonModel
    {
        public int RadioId;
        public string RadioType;
        public string Rtmp;
        public string RadioFile;
        public string RadioName;
        public string RadioIdByText;

        public override void Deserialize(object json)
        {
            if (json == null) return;

            base.Deserialize(json);
            RadioId = json.ToInt("id");
            RadioType = json.ToString("type");
            Rtmp = json.ToString("rtmp");
            RadioFile = json.ToString("file");
            RadioName = json.ToString("name");
            RadioIdByText = json.ToString("radioid");
        }
    }
}
