/*
 * Links the "Events" data slot to the CMS: each item's Id forms a key such as "Events_42", and its
 * data comes from a BaseCMSDataSource over the Activiteiten CMS type.
 */
using System;
using Pelvedor.DataModels;
using Environment = Pelvedor.Environment;

namespace Pelvedor
{
	[DataConnector("Events", 1, "Pelvedor CMS")]
    internal class AMEDataConnector : DataConnector<IDataSource>
	{
		protected override string MakeKey(ApplicationItem properties)
		{
			return string.Format("Events_{0}", properties.Id);
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            return new BaseCMSDataSource(properties, Environment.CmsTypes.Activiteiten, true);
		}
	}
}
