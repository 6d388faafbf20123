/*
 * Keeps favorite flags as DataTagManager tags of the Favorite type; each method forwards there and
 * shares its list, saves and change flag.
 */
using Pelvedor.DataModel;
using System;

namespace Pelvedor
{
    internal static class FavoriteData {

        static internal bool IsFavorite(AMObject obj) {
            return DataTagManager.HasTag(obj, DataTagManager.Types.Favorite);
        }
        /// <summary>
        /// Matches rows by the Guid parsed from their Name, not by an object's resolved identifier.
        /// </summary>
        static internal bool IsFavorite(System.Guid id) {
            return DataTagManager.HasTag(id, DataTagManager.Types.Favorite);
        }

        static internal void SetFavorite(AMObject obj, bool value) {
            DataTagManager.SetTag(obj, value, DataTagManager.Types.Favorite);
        }

        static internal void MarkAsFavorite(AMObject instance) {
            DataTagManager.MarkAs(instance, DataTagManager.Types.Favorite );
        }

        static internal void UnmarkAsFavorite(AMObject instance) {
            DataTagManager.UnmarkAs(instance, DataTagManager.Types.Favorite);
        }

    }
}
