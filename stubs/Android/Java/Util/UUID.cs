// Stand-in for Java's java.util.UUID (Mono.Android binding).
using System;

namespace Java.Util
{
	public sealed class UUID : Java.Lang.Object
	{
		readonly Guid value;

		UUID(Guid value) {
			this.value = value;
		}

		public static UUID RandomUUID() {
			return new UUID(Guid.NewGuid());
		}

		public override string ToString() {
			return value.ToString();
		}
	}
}
