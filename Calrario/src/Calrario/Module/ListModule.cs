using Velleza;

namespace Calrario.Module
{
	/// <summary>
	/// A module that shows a list: the screen's layout gives it the item layout (Xml) and the
	/// Container the items go in. Without both, ListBinding stays null.
	/// </summary>
	public class ListModule : Group2D, IBindingContext
	{
		public string Xml;
		public Sprite2D Container;
		public ListBinding ListBinding;

		public void SetupListBinding(string tag = null)
		{
			if (Xml != null && Container != null)
				ListBinding = new ListBinding(tag) { XmlPath = Xml, Container = Container };
		}
	}
}
