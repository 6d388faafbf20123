// Part of the app builder's server stand-in (stubs/AppServer): what the server knows, in memory: the devices, the app
// users' accounts, the chat messages, the push messages, the campaigns and what the apps saved. One lock guards it all.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AppServer
{
	internal sealed class Store
	{
		internal readonly object Lock = new object();

		internal Dictionary<Guid, Device> Devices { get; } = new Dictionary<Guid, Device>();

		internal List<Account> Accounts { get; } = new List<Account>();

		internal List<ChatMessage> Chats { get; } = new List<ChatMessage>();

		internal List<PushMessage> Pushes { get; } = new List<PushMessage>();

		internal List<Campaign> Campaigns { get; } = new List<Campaign>();

		/// <summary>What the apps saved (item data, logs, likes, analytics, comments, orders), by kind.</summary>
		internal List<KeyValuePair<string, DataTable>> Saved { get; } = new List<KeyValuePair<string, DataTable>>();

		ulong lastStamp;

		internal Device Device(Guid token) => Devices.TryGetValue(token, out var device) ? device : null;

		/// <summary>The account that an id names: an account's own id, or the user token of a device with an account signed in.</summary>
		internal Account Account(Guid? id)
		{
			if (id == null || id == Guid.Empty)
				return null;
			return Accounts.FirstOrDefault(a => a.Id == id) ?? Device(id.Value)?.Account;
		}

		internal Account Account(Guid appId, string email)
		{
			return Accounts.FirstOrDefault(a => a.AppId == appId && string.Equals(a.Email, (email ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>A time stamp larger than every one before it.</summary>
		internal ulong Stamp()
		{
			lastStamp = Math.Max(lastStamp + 1, (ulong)DateTime.UtcNow.Ticks);
			return lastStamp;
		}
	}
}
