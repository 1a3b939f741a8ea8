/*
 * Reads the boolean "success" field of an agreement reply after the base JsonModel
 * deserialization.
 */
using Velleza;

namespace Calrario.Model
{
    public class AgreementModel : JsonModel
    {
        public bool Success;

        public override void Deserialize(object json)
        {
            base.Deserialize(json);

            Success = json.ToBool("success");
        }
    }
}
