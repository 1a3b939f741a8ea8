// Stand-in for the engine's Facebook plug-in (Facebook sign-in): answers from the signed-in account.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Velleza.Plugin.Facebook
{
	public static class FbHelper
	{
		public class Account
		{
			public List<string> Permissions = new List<string>();
			public List<string> FriendIds = new List<string>();
		}

		/// <summary>The account signed in on the device; the stand-in device or a test sets it (none by default).</summary>
		public static Account SignedIn;

		public static bool HasAccessTo(string permission) {
			return SignedIn != null && SignedIn.Permissions.Contains(permission);
		}

		/// <summary>The friends' ids, comma separated; null when no one is signed in.</summary>
		public static Task<string> GetFriendList() {
			return Task.FromResult(SignedIn == null ? null : string.Join(",", SignedIn.FriendIds));
		}
	}
}
