/*
 * Puts the events from EventModel into the list binding on Init, and sends a claim request for an
 * event id to the game server.
 */
using Velleza;
using Calrario.Net;
using Calrario.Model;

namespace Calrario.Module
{
	public class EventModule : ListModule
	{
		public override void Init()
		{
			SetupListBinding();
			if(ListBinding != null)
			{
				ListBinding.Value = EventModel.GetEvents();
			}
		}

		public void ClaimEvent(int _eventId)
		{
			GameNetwork.sendPlayerEvent("ClaimEvent", _eventId.ToString());
		}
	}
}
