namespace A
{
    internal interface IHasDownloadRequest<TId>
    {
        /// <summary>
        /// The setter lets the request be assigned after construction.
        /// </summary>
        IDownloadRequest<TId> Request { get; set; }
    }
}
