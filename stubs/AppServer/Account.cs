// Part of the app builder's server stand-in (stubs/AppServer): an app user's account: who it is, its password as the app
// sends it, its verification, its authorization level and its loyalty points with their history.
using System;
using System.Collections.Generic;

namespace AppServer
{
	internal sealed class Account
	{
		internal Guid Id { get; set; } = Guid.NewGuid();

		internal Guid AppId { get; set; }

		internal string Email { get; set; }

		internal string Password { get; set; }

		internal string Name { get; set; }

		internal string PhoneNumber { get; set; }

		/// <summary>The code that the user types to verify the account (printed by the server, as an e-mail would bring it).</summary>
		internal string VerificationCode { get; set; }

		/// <summary>The token the app keeps between registering and verifying.</summary>
		internal Guid VerificationAuthorizationCode { get; set; } = Guid.NewGuid();

		internal bool Verified { get; set; }

		/// <summary>Set by a password reset: the next sign-in asks for a new password.</summary>
		internal bool PendingPasswordReset { get; set; }

		internal bool Blocked { get; set; }

		/// <summary>One of the app's authorization levels: 1 registered, 10 customer, 20 employee, 25 manager, 30 boss.</summary>
		internal int Level { get; set; } = 1;

		/// <summary>Set by the app's upgrade code: the user may then set his own level.</summary>
		internal bool Upgraded { get; set; }

		internal int Points { get; set; }

		/// <summary>The access tokens that sign-ins through a provider gave (ExternalLogin), which the comments API asks for.</summary>
		internal HashSet<string> AccessTokens { get; } = new HashSet<string>();

		internal DateTime Created { get; } = DateTime.UtcNow;

		internal List<HistoryEntry> History { get; } = new List<HistoryEntry>();
	}
}
