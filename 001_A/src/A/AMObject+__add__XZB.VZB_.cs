using System;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// Every member forwards to XZB with the same selector, XZB.TZB.C, so all of them act on one
	/// flag. A copy of Pelvedor.Droid.FavortieHelper: XZB is FavoriteStorageHelper, TZB.C its FavoriteUrls.Default.
	/// </summary>
	internal static class VZB
	{
		internal static bool C(AMObject obj)
		{
			return Pelvedor.Droid.FavoriteStorageHelper.IsFavourite(obj, Pelvedor.Droid.FavoriteStorageHelper.FavoriteUrls.Default);
		}

		internal static bool C(Guid id)
		{
			return Pelvedor.Droid.FavoriteStorageHelper.IsFavourite(id, Pelvedor.Droid.FavoriteStorageHelper.FavoriteUrls.Default);
		}

		internal static void C(AMObject obj, bool value)
		{
			Pelvedor.Droid.FavoriteStorageHelper.SetFavourite(obj, value, Pelvedor.Droid.FavoriteStorageHelper.FavoriteUrls.Default);
		}

		internal static void amh(AMObject obj)
		{
			Pelvedor.Droid.FavoriteStorageHelper.AddFavourite(obj, Pelvedor.Droid.FavoriteStorageHelper.FavoriteUrls.Default);
		}

		internal static void Z(AMObject obj)
		{
			Pelvedor.Droid.FavoriteStorageHelper.RemoveFavourite(obj, Pelvedor.Droid.FavoriteStorageHelper.FavoriteUrls.Default);
		}
	}
}
