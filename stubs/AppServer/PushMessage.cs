// Part of the app builder's server stand-in (stubs/AppServer): a push message that staff sent to every user of an app or to
// one account, delivered from its send date on.
using System;

namespace AppServer
{
	internal sealed class PushMessage
	{
		internal Guid Id { get; } = Guid.NewGuid();

		internal Guid AppId { get; set; }

		/// <summary>The account it is for, or null for every user of the app.</summary>
		internal Guid? Target { get; set; }

		internal string Message { get; set; }

		internal DateTimeOffset SendDate { get; set; }

		internal string SenderName { get; set; }

		/// <summary>When it was made, in milliseconds since 1970 (the app's time stamp of messages).</summary>
		internal ulong CreatedOn { get; set; }

		/// <summary>When a boss deleted it for everyone, in the same time stamp; null while it stands.</summary>
		internal ulong? DeletedOn { get; set; }
	}
}
