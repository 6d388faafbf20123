// Stand-in for Mono.Android's Android.Text.Util.MatchOptions: what Linkify turns into links.
using System;

namespace Android.Text.Util
{
	[Flags]
	public enum MatchOptions
	{
		WebUrls = 1,
		EmailAddresses = 2,
		PhoneNumbers = 4,
		MapAddresses = 8,
		All = 15,
	}
}
