/*
 * Supplies Last.fm events: the item's search phrase, or an empty string when it is absent, is both
 * the key and the single argument of a LastFMDataSource.
 */
using Pelvedor.DataModels;
using Foundation;
using Android.OS;

namespace Pelvedor
{
    [DataConnector("Events", 3, "LastFM")]
    [Preserve(AllMembers = true)]
    class LastFMEventDataConnector : DataConnector<IDataSource>
    {
        protected override string MakeKey(ApplicationItem properties)
        {
            return properties["SearchPhrase"] ?? string.Empty;
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            return new Dataconnectors.LastFMDataSource (MakeKey (properties));
        }   
    }
}
