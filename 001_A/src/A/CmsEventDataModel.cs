using System;

/// <summary>
/// This file holds code for the CMS generic model for the Pelvedor Client
/// </summary>
namespace A
{
    /// <summary>
    /// This data model is designed for the CM6 event source
    /// </summary>
	[VLJ("Events", 1, "Pelvedor CMS")]
	internal sealed class CmsEventDataModel : Pelvedor.DataConnector<Pelvedor.IDataSource>
	{
		/// <summary>
		/// Construction
		/// </summary>
		public CmsEventDataModel()
		{
	    }
		

		/// <summary>
		/// The CMS record id, formatted as text, identifies the source.
		/// </summary>
		protected override String MakeKey(XGT r)
		{
			return String.Format("{0}", r.Id);
		}
		

	
		protected override Pelvedor.IDataSource MakeDataSource(XGT r)
		{
            // Each record is wrapped with a fixed optional Guid and a true flag.
            return new Pelvedor.BaseCMSDataSource(r, new Guid?(Pelvedor.Environment.CmsTypes.Activiteiten), true);
		}
	}

}
