using System.Collections.Generic;

namespace Calrario.Model
{
	/// <summary>The player's events as the server last sent them (id, name, progress, goal, money, claimed).</summary>
	public static class EventModel
	{
		static readonly List<object> _events = new List<object>();

		/// <summary>One list, refilled in place, so a list shown earlier shows the new events too.</summary>
		public static List<object> GetEvents() {
			return _events;
		}

		public static void Set(List<object> events) {
			_events.Clear();
			if (events != null) _events.AddRange(events);
		}
	}
}
