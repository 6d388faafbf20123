// Part of the app builder's server stand-in (stubs/AppServer): one chat message between two users of an app (users are
// named by their account ids).
using System;

namespace AppServer
{
	internal sealed class ChatMessage
	{
		internal Guid Id { get; } = Guid.NewGuid();

		internal Guid AppId { get; set; }

		internal Guid? ItemId { get; set; }

		internal string From { get; set; }

		internal string To { get; set; }

		internal string Text { get; set; }

		internal DateTime Sent { get; } = DateTime.UtcNow;

		/// <summary>The message's time stamp: its ticks, so that a later message always has a larger one.</summary>
		internal ulong Stamp { get; set; }
	}
}
