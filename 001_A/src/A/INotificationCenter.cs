/*
 * Declares a notification hub. It registers views and items, starts, stops, refreshes and clears,
 * and marks ShakeInfo entries read. It also holds an Allowed flag and raises Changed, Received and
 * Opened events.
 */
using System;
using System.Collections.Generic;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface INotificationCenter
	{
		void RegisterView(Pelvedor.ApplicationItem view);

		void RegisterItem(Pelvedor.PropertyBag item);

		void Start();

		void Stop();

		void MarkAsRead(Pelvedor.Services.ShakeInfo notification);

		bool Allowed { get; set; }

		void Refresh();

		void Clear();

		List<Pelvedor.Services.ShakeInfo> Notifications { get; }

		event Action Changed;

		event Action<IEnumerable<Pelvedor.Services.ShakeInfo>> Received;

		event Action<Pelvedor.Services.ShakeInfo> Opened;
	}
}
