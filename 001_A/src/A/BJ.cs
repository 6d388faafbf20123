namespace A
{
	/// <summary>
	/// <see cref="Pelvedor.Application"/> under the name that copies of the framework in this folder give it: Y is
	/// MainContext (QRHistoryPage, a QRHistoryController copy, takes its ExternalCacheDir as the framework does),
	/// AssetManager the app's assets.
	/// </summary>
	internal static class BJ
	{
		internal static global::Android.Content.Context Y
		{
			get { return Pelvedor.Application.MainContext; }
		}

		internal static global::Android.Content.Res.AssetManager AssetManager
		{
			get { return Pelvedor.Application.AssetManager; }
		}
	}
}
