using System.Collections.Generic;

namespace Calrario.Functions
{
	/// <summary>A dictionary under the name the game's code gives it.</summary>
	public class Map<K, V> : Dictionary<K, V>
	{
	}
}
