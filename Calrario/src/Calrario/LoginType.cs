namespace Calrario
{
	/// <summary>How the player last signed in.</summary>
	public enum LoginType
	{
		Guest = 0,
		Facebook = 1
	}
}
