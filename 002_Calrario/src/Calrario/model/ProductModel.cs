using Velleza;

namespace Calrario.Model
{
	/// <summary>A product of the store, as the server sends it.</summary>
	public class ProductModel : JsonModel
	{
	}
}
