using System;

namespace A
{
	/// <summary>
	/// This data model polls Last.FM to get events
	/// </summary>
	[YGJ(AllMembers = true)]
	[VLJ("Events", 3, "LastFM")]
	internal sealed class LastFMDataModel : Pelvedor.DataConnector<Pelvedor.IDataSource>
	{
		/// <summary>
		/// Construction
		/// </summary>
		public LastFMDataModel()
		{
		}

		protected override String MakeKey(XGT r)
		{
            // The data table id is the Last.fm source identifier; missing values become an empty
            // string.
            return r[KeyDataTableId] ?? String.Empty;
		}

		protected override Pelvedor.IDataSource MakeDataSource(XGT r)
		{
			return new Pelvedor.Dataconnectors.LastFMDataSource(MakeKey(r));
		}
	}

}
