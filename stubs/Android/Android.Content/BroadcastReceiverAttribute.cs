// Stand-in for Mono.Android's Android.Content.BroadcastReceiverAttribute: a receiver's manifest entry.
using System;

namespace Android.Content
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class BroadcastReceiverAttribute : Attribute
	{
		public bool Exported { get; set; }
	}
}
