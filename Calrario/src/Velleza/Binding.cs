using System;
using System.Collections.Generic;

namespace Velleza
{
	/// <summary>Marks a sprite whose public bindings a layout may bind its views to.</summary>
	public interface IBindingContext
	{
	}

	/// <summary>
	/// A value that reports each assignment to OnChange(sender, value, old); a handler returning
	/// false refuses the value, which then stays old. Bindings created with a tag all receive
	/// DispatchByTag(tag, value).
	/// </summary>
	public class Binding
	{
		static readonly Dictionary<string, List<WeakReference<Binding>>> _byTag = new Dictionary<string, List<WeakReference<Binding>>>();

		object _value;

		public Func<Sprite2D, object, object, bool> OnChange;

		public Binding(object value = null, string tag = null) {
			_value = value;
			if (tag == null)
				return;
			lock (_byTag) {
				if (!_byTag.TryGetValue(tag, out var list))
					_byTag[tag] = list = new List<WeakReference<Binding>>();
				list.Add(new WeakReference<Binding>(this));
			}
		}

		public object Value {
			get { return _value; }
			set {
				object old = _value;
				_value = value;
				if (OnChange != null && !OnChange(null, value, old))
					_value = old;
			}
		}

		/// <summary>Sets value on every binding still alive that was created with tag.</summary>
		public static void DispatchByTag(string tag, object value = null) {
			List<Binding> targets = new List<Binding>();
			lock (_byTag) {
				if (tag == null || !_byTag.TryGetValue(tag, out var list))
					return;
				list.RemoveAll(r => !r.TryGetTarget(out _));
				foreach (var r in list)
					if (r.TryGetTarget(out var b))
						targets.Add(b);
			}
			foreach (Binding b in targets)
				b.Value = value;
		}
	}

	/// <summary>A binding to a list whose items a layout shows as XmlPath views inside Container.</summary>
	public class ListBinding : Binding
	{
		public Sprite2D Container;
		public string XmlPath;

		public ListBinding(string tag = null) : base(null, tag) {
		}
	}
}
