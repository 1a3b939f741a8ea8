/*
 * Reads the response's success flag into Success after the base JsonModel deserialization.
 */
using Velleza;

namespace Calrario.Model
{
    public class CancelDataRequestModel : JsonModel
    {
        public bool Success;
        public override void Deserialize(object json)
        {
            base.Deserialize(json);

            Success = json.ToBool("success");
        }
    }
}
