using System;

namespace A
{
	/// <summary>
	/// This data model polls Last.FM to get events
	/// </summary>
	[YGJ(AllMembers = true)]
	[VLJ("Events", 3, "LastFM")]
	internal sealed class LastFMDataModel : WTJ<QRT>
	{
		/// <summary>
		/// Construction
		/// </summary>
		public LastFMDataModel()
		{
		}

		protected override String FPT(XGT r)
		{
            // The data table id is the Last.fm source identifier; missing values become an empty
            // string.
            return r[KeyDataTableId] ?? String.Empty;
		}

		protected override QRT EPT(XGT r)
		{
			return new LVT(FPT(r));
		}
	}

}
