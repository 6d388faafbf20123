namespace A
{
	/// <summary>
	/// The LoadFailed event of the item, image and data collections (IImageCollection, IItemCollection, IDataSource,
	/// IRefreshableContent): it reports the error object of a failed load, as the framework's error delegates
	/// (GetDataErrorHandler, DataSourceUpdateFailedEventHandler) do.
	/// </summary>
	internal delegate void LoadFailedHandler(object exceptionObject);
}
