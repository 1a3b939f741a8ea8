using System.Collections.Generic;
using Velleza;

namespace Calrario.Model
{
	/// <summary>A product of the store, as the server sends it.</summary>
	public class ProductModel : JsonModel
	{
		/// <summary>The store's products, loaded at login; empty until then.</summary>
		public static List<ProductModel> ProductList = new List<ProductModel>();

		public int ProductGroupId;

		public override void Deserialize(object json) {
			ProductGroupId = json.ToInt("groupid");
		}
	}
}
