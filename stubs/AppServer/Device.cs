// Part of the app builder's server stand-in (stubs/AppServer): a device as RegisterDevice made it known for an app: its
// user token (the app's ApplicationUser), the account signed in on it, its push token, place and subscriptions.
using System;
using System.Collections.Generic;

namespace AppServer
{
	internal sealed class Device
	{
		internal Guid Token { get; set; }

		internal Guid AppId { get; set; }

		internal string DeviceId { get; set; }

		internal string PushToken { get; set; }

		internal Account Account { get; set; }

		internal double Latitude { get; set; }

		internal double Longitude { get; set; }

		internal HashSet<Guid> Subscriptions { get; } = new HashSet<Guid>();

		internal HashSet<Guid> Unsubscribed { get; } = new HashSet<Guid>();

		internal HashSet<Guid> DeletedMessages { get; } = new HashSet<Guid>();

		/// <summary>The level the device's user has: its account's, or 0 when no one is signed in.</summary>
		internal int Level => Account == null ? 0 : Account.Level;
	}
}
