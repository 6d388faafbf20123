// Part of the app builder's server stand-in (stubs/AppServer): a loyalty card's campaign (a reward), as staff created it.
using System;

namespace AppServer
{
	internal sealed class Campaign
	{
		internal Guid Id { get; } = Guid.NewGuid();

		/// <summary>The loyalty card item it belongs to.</summary>
		internal Guid ItemId { get; set; }

		internal string Name { get; set; }

		internal Guid ImageId { get; set; }

		internal int CampaignType { get; set; }

		/// <summary>What the campaign costs or gives; for a points campaign the number of points it costs.</summary>
		internal string CampaignTypeValue { get; set; }

		internal string Condition { get; set; }

		internal DateTimeOffset? ValidFrom { get; set; }

		internal DateTimeOffset? ValidUntill { get; set; }

		internal int UsageType { get; set; }

		/// <summary>How often each customer may redeem it; 0 without a limit.</summary>
		internal int UsageCount { get; set; }

		internal ulong Modified { get; set; }
	}
}
