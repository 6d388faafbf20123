/*
 * Thin wrappers that route every favourite check and change to FavoriteStorageHelper with the
 * Default URL. They therefore share one favourite set and never see entries saved under other
 * URLs.
 */
using System;
using Pelvedor.DataModel;

namespace Pelvedor.Droid
{
	static class FavortieHelper
	{
		internal static bool IsFavorite(AMObject item)
		{
			return FavoriteStorageHelper.IsFavourite(item, FavoriteStorageHelper.FavoriteUrls.Default);
		}

		/// <summary>
		/// Matches by the Guid parsed from stored entry names, not by display value.
		/// </summary>
		internal static bool IsFavorite(Guid id)
		{
			return FavoriteStorageHelper.IsFavourite(id, FavoriteStorageHelper.FavoriteUrls.Default);
		}

		internal static void SetFavorite(AMObject item, bool isFavourite)
		{
			FavoriteStorageHelper.SetFavourite(item, isFavourite, FavoriteStorageHelper.FavoriteUrls.Default);
		}

		internal static void AddFavorite(AMObject item)
		{
			FavoriteStorageHelper.AddFavourite(item, FavoriteStorageHelper.FavoriteUrls.Default);
		}

		internal static void RemoveFavorite(AMObject item)
		{
			FavoriteStorageHelper.RemoveFavourite(item, FavoriteStorageHelper.FavoriteUrls.Default);
		}
	}
}
