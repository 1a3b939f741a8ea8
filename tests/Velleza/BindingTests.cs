/*
 * Checks that Binding and ListBinding call OnChange with the new and old value, both on assignment
 * and on DispatchByTag. It also checks that a false return vetoes the change and that tag dispatch
 * skips bindings no longer referenced.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Velleza;
using Xunit;

public class BindingTests
{
	[Fact]
	public void AssignmentsAndTagDispatchReachOnChangeWithTheOldValue()
	{
		var seen = new List<(object, object)>();
		var items = new List<object> { 1 };
		var list = new ListBinding("Binding:List") { XmlPath = "row", Container = new Group2D() };
		list.OnChange += (sender, value, old) => { seen.Add((value, old)); return true; };

		list.Value = items;
		// Assigning the same list again still calls OnChange, giving (items, items), and
		// DispatchByTag with no value passes null as the new value.
		list.Value = items;
		Binding.DispatchByTag("Binding:List");
		Assert.Equal(new[] { ((object)items, (object)null), (items, items), (null, items) }, seen);
	}

	[Fact]
	public void OnChangeReturningFalseKeepsTheOldValue()
	{
		var b = new Binding(1);
		b.OnChange = (sender, value, old) => value != null;
		b.Value = null;
		Assert.Equal(1, b.Value);
		b.Value = 2;
		Assert.Equal(2, b.Value);
	}

	static int _collectedHits;

	/// <summary>
	/// NoInlining keeps the new Binding out of the test's own frame, so nothing roots it when
	/// GC.Collect runs and _collectedHits must stay 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void MakeUnreachableBinding(string tag)
	{
		new Binding(null, tag).OnChange = (s, v, o) => { _collectedHits++; return true; };
	}

	[Fact]
	public void DispatchByTagReachesOnlyLiveBindingsWithThatTag()
	{
		var same = new Binding(0, "Binding:A");
		var other = new Binding(0, "Binding:B");
		MakeUnreachableBinding("Binding:A");
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();

		Binding.DispatchByTag("Binding:A", 5);
		Assert.Equal(5, same.Value);
		Assert.Equal(0, other.Value);
		Assert.Equal(0, _collectedHits);
	}
}
