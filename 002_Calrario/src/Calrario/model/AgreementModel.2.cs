using Velleza;

namespace Calrario.Model
{
    /// <summary>
    /// Server reply to an agreement request, carrying only the success flag.
    /// </summary>
    public class AgreementModel : JsonModel
    {
        public bool Success;
        public override void Deserialize(object json)
        {
            base.Deserialize(json);
            Success = TypeExtensions.ToBool(json, "success");
        }
    }
}
