using System.Collections.Generic;
using System.Threading.Tasks;
using Calrario.Model;
using Velleza;

namespace Calrario.Net
{
	public static partial class Api
	{
		/// <summary>The gifts a player can send at a table; null when the request failed.</summary>
		public static async Task<List<GiftModel>> Gift() {
			return JsonModel.Deserialize<List<GiftModel>>(await Get("gift"));
		}

		/// <summary>The store's products; null when the request failed.</summary>
		public static async Task<List<ProductModel>> Products() {
			return JsonModel.Deserialize<List<ProductModel>>(await Get("products"));
		}
	}
}
