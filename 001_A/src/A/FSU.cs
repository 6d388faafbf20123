/*
 * Property contract in which only D and T can be set; all the rest, including the two Twitter
 * entity values J and W, are read-only.
 */
using System;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface FSU
	{
		long I { get; }

		string R { get; }

		string Q { get; }

		string V { get; }

		string G { get; }

		string D { get; set; }

		string Z { get; }

		DateTime Y { get; }

		bool T { get; set; }

		bool O { get; }

		Pelvedor.TwitterEntity J { get; }

		Pelvedor.TwitterExtendedEntity W { get; }

		bool IsRetweet { get; }

		string RetweeterUserName { get; }

		string PermaLink { get; }
	}
}
