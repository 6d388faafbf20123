using System;
using System.Collections.Generic;

namespace A
{
	[YGJ(AllMembers = true)]
	internal interface INotificationCenter
	{
		void RegisterView(XGT view);

		void RegisterItem(RET item);

		void Start();

		void Stop();

		/// <summary>
		/// Marks one notification as read.
		/// </summary>
		void MarkAsRead(PGU notification);

		bool Allowed { get; set; }

		void Refresh();

		void Clear();

		List<PGU> Notifications { get; }

		event Action Changed;

		/// <summary>
		/// Receives the new batch of notifications; Opened fires for one notification.
		/// </summary>
		event Action<IEnumerable<PGU>> Received;

		event Action<PGU> Opened;
	}
}
