namespace A
{
	/// <summary>
	/// Failure callback of an SSU (the copy of Pelvedor.ITwitterDataSource): the sender, the raw exception
	/// object and the request that failed, as Pelvedor.DidUpdateFailedEventHandler.
	/// </summary>
	internal delegate void WSU(SSU sender, object exceptionObject, Pelvedor.IDataRequest request);
}
