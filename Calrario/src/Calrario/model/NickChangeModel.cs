/*
 * Fills a nick-change status from a JSON object: eligibility, reason, remaining days, a limit
 * value and a nested product.
 */
namespace Calrario.Model
{
	public class NickChangeModel : Velleza.JsonModel
	{
		public long ReasonParams;

		public int Remaining;

		public bool Eligible;

		public string Reason;

		public ProductModel Product;

		public override void Deserialize(object json)
		{
			// A null payload returns before the base call, so every field keeps its prior value.
			if (json == null)
			{
				return;
			}
			base.Deserialize(json);
			ReasonParams = Velleza.TypeExtensions.ToLong(json, "Limit");
			Remaining = Velleza.TypeExtensions.ToInt(json, "RemDays");
			Eligible = Velleza.TypeExtensions.ToBool(json, "Eligible");
			Reason = Velleza.TypeExtensions.ToString(json, "Reason");
			Product = Velleza.JsonModel.Deserialize<ProductModel>(Velleza.TypeExtensions.ToObject(json, "Product"));
		}
	}
}
