// Part of the app builder's server stand-in (stubs/AppServer): one change of an account's points: awarded or deducted
// by staff, or spent on a campaign.
using System;

namespace AppServer
{
	internal sealed class HistoryEntry
	{
		internal Guid Id { get; } = Guid.NewGuid();

		internal int Value { get; set; }

		internal string Campaign { get; set; }

		internal Guid? CampaignId { get; set; }

		internal string By { get; set; }

		internal DateTime Created { get; } = DateTime.UtcNow;
	}
}
