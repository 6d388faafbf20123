// Stand-in for Mono.Android's Android.Runtime.PreserveAttribute: tells the linker to keep a type or member.
// Nothing is linked away here, so it only records the request.
using System;

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;

		public bool Conditional;
	}
}
