using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Loaded items are read from Items after Loaded fires, and LoadFailed reports the error object
    /// instead.
    /// </summary>
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IImageCollection<T> where T : IGalleryImage
    {
        // The items in the collection
        List<T> Items { get; }
        // Query the server for new items
        void Refresh();
        // Event raised when items have been loaded
        event ItemsLoadedHandler Loaded;
        // Event raised when items fail to load
        event LoadFailedHandler LoadFailed;
    }
}
