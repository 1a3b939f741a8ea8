namespace Calrario
{
	/// <summary>
	/// The game server's master message (a packet command) and the types ("t") it carries; the
	/// table modules send it as command 1 with type 2.
	/// </summary>
	public enum message
	{
		MasterMessage = 1,
		Profile = 3
	}
}
