/*
 * Events data source that passes the binding's CalendarId, or an empty string when it is missing,
 * to a LastFMDownloader, which does the fetch.
 */
using Pelvedor;

namespace A
{
    [XamlData("Events", 3, "LastFM")]
    [Preserve(AllMembers = true)]
    sealed class LastFMDataSource : JsonDataSource<BaseDownloader>
    {
        

        public LastFMDataSource()
        {
           
        }

        protected override string GetBindingString(DataItem Binding)
        {
            string bindingId = Binding["CalendarId"] ?? string.Empty;
             
            return bindingId;
        }

        protected override BaseDownloader GetItemDownloader(DataItem Binding)
        {
            return new LastFMDownloader(GetBindingString(Binding));
        }
    }
}
