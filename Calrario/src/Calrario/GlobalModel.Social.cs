using System.Linq;
using Calrario.Model;

namespace Calrario
{
	/// <summary>The friend counters that the social modules show.</summary>
	public static partial class GlobalModel
	{
		/// <summary>Unread messages in the contact thread (chat with id 0).</summary>
		public static int UnreadContactMessageCount;

		public static int OnlineFriendCount => socialModel.friends.Count(f => f.Online);
		public static int OnlineNotPendingFriendCount => socialModel.friends.Count(f => f.Online && !f.IsPending);
		/// <summary>Requests sent to me, waiting for my answer.</summary>
		public static int RequestedFriendCount => socialModel.friends.Count(f => f.RelationTypeId == ProfileModel.RelationType.Requested);
		/// <summary>Requests either way.</summary>
		public static int RequestedFriendCountAny => socialModel.friends.Count(f => f.IsPending);
	}
}
