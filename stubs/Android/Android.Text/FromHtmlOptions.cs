// Stand-in for Mono.Android's Android.Text.FromHtmlOptions: how Html.FromHtml separates blocks.
using System;

namespace Android.Text
{
	[Flags]
	public enum FromHtmlOptions
	{
		ModeLegacy = 0,
	}
}
