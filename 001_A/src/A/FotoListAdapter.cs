/*
 * Turns list item definitions bound to photo sources into Foto objects. GetUrl builds a REST
 * "children" address from the item's collection id. Create returns a carousel result or an upload
 * data source, and both rely on GetCollection to find the governing definition.
 */
using System;
using PreserveAttribute = Pelvedor.PreserveAttribute;

namespace A
{
    [Preserve(AllMembers = true)]
    [ListBinding("foto2")]
    [ListBinding("FotoFacebookAlbumDataSource", 0, "Facebook")]
    [ListBinding("FotoInstagramDataSource", 0)]
    [ListBinding("FotoUploadDataSource", 0)]
    [ListBinding("FotoPicasaDataSource", 0)]
    [ListBinding("FotoFlickrDataSource", 0)]
    sealed class FotoListAdapter : ListAdapterBase<Foto>
    {
        protected override string GetUrl(ListItemDefinition data)
        {
            return string.Format(RestApiCommands.Root + @"/{0}/children", GetCollection(data).Id);
        }

        protected override Foto Create(ListItemDefinition data)
        {
            var fotoCollection = GetCollection(data);
            // The owner is resolved from the nearest non-bound parent rather than from the item
            // itself.
            var owner = GetCollection(ControlFactory.GetNonBoundParent(data));

            if (data.Widget.Equals(@"carouselEntry", StringComparison.CurrentCultureIgnoreCase))
                return new FotoCarouselDataSource().GetResult(data);

            // The collection is passed only when it is itself a data source; otherwise null.
            return new FotoUploadDataSource(FotoUploadHelper.CreateUploadDataSourceResult(owner, true), fotoCollection.IsDataSource ? fotoCollection : null);
        }

        /// <summary>
        /// Climbs past client-only definitions that have a parent and returns the first other one.
        /// A definition without a parent yields null, so the root never counts as a collection.
        /// </summary>
        ListItemDefinition GetCollection(ListItemDefinition data)
        {
            if (!data.IsClientOnly || data.Parent == null)
                return data.Parent == null ? null : data;

            return GetCollection(data.Parent);
        }
    }
}
