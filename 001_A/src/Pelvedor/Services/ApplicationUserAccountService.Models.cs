/*
 * Holds a password change outcome, a success flag and failure reason, and one login provider's
 * name, display name and icon URL.
 */
using System;

namespace Pelvedor.Services
{
	internal struct ApplicationUserAccountChangePasswordResult
	{
		internal bool Success { get; set; }
		internal string FailureReason { get; set; }
	}

	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Login provider: {Name}")]
	internal class ApplicationUserAccountLoginProvider
	{
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string IconUrl { get; set; }

	}
}
