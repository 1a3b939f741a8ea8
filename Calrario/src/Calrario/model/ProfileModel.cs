namespace Calrario.Model
{
	/// <summary>A player's profile as shown on the profile screen.</summary>
	public class ProfileModel
	{
		/// <summary>What the player is to me; the values are SocialModel's REL_* codes.</summary>
		public enum RelationType
		{
			Requested = SocialModel.REL_REQUESTED,
			Friend = SocialModel.REL_FRIEND,
			Blocked = SocialModel.REL_BLOCKED,
			Pending = SocialModel.REL_PENDING,
			Nothing = SocialModel.REL_NOTHING
		}

		public long PlayerId { get; set; }
		public long AvatarId { get; set; }
		public long FacebookId { get; set; }
		public string Nick { get; set; }
	}
}
