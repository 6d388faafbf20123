/*
 * Supplies one CMS data source per widget item, registered under three connector names. MakeKey
 * decides which items share a data source, and MakeDataSource picks the CMS content type from the
 * item's widget id. An unmatched id leaves the type null.
 */
using System;

namespace Pelvedor
{
    [DataConnector("News", 1, "PelveDor CMS")]
    [DataConnector("Intro")]
    [DataConnector("Pushberichten")]
    class CMSDataConnector : DataConnector<IDataSource>
    {
        protected override string MakeKey(ApplicationItem properties)
        {
            // Key is widget name plus item id, with a placeholder for a missing name: a null
            // Widget with Id 7 gives "unknown_7".
            return String.Format("{0}_{1}", properties.Widget ?? "unknown", properties.Id);
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            Guid? widgetType = null;
            // Upper-casing lets lower-case ids still match the labels below.
            switch (properties.WidgetId.ToUpper())
            {
                case "902C102E-FBD6-E111-BE16-00155D130A1E":
                    widgetType = Environment.CmsTypes.Link;
                    break;
                case "153C2BC1-DFB6-44EB-BD6E-34E059E50242":
                    widgetType = Environment.CmsTypes.Intro;
                    break;
                case "FFFAF855-D95B-45AB-9BD8-EF7C30C1A129":
                    widgetType = Environment.CmsTypes.News;
                    break;
                case "AC2C102E-FBD6-E111-BE16-00155D130A1E":
                    widgetType = Environment.CmsTypes.Video;
                    break;
                case "7D2C102E-FBD6-E111-BE16-00155D130A1E":
                    widgetType = Environment.CmsTypes.Activiteiten;
                    break;
                // This label is upper case because the switch compares against the upper-cased id,
                // so that widget gets the push-message type.
                case "9D2C102E-FBD6-E111-BE16-00155D130A1E":
                    widgetType = Environment.CmsTypes.Pushberichten;
                    break;
            }
            // Unmatched ids reach this line with widgetType still null, and it is passed on as
            // null.
            return new BaseCMSDataSource(properties, widgetType, true);
        }
    }
}
