// Stand-in for Mono.Android's Android.Views.MetaKeyStates: the modifier keys held with a key.
using System;

namespace Android.Views
{
	[Flags]
	public enum MetaKeyStates
	{
		None = 0,
	}
}
