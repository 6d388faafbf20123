namespace A
{
	/// <summary>
	/// Exposes the download request a holder carries; it can be reassigned.
	/// </summary>
	internal interface IRequestHolder<TId>
	{
		IDownloadRequest<TId> Request { get; set; }
	}
}
