namespace A
{
    /// <summary>
    /// One provider registered under several names. Its videos come from the item itself rather
    /// than a remote fetch.
    /// </summary>
    [VLJ("VideoLosseVideosDataSource", 0)]
    [VLJ("VideoVimeoChannelDataSource", 0)]
    [VLJ("VideoUStreamDataSource", 0)]
    [VLJ("VideoNew", 3, "Losse videos")]
    internal sealed class JAU : Pelvedor.DataConnector<Pelvedor.IDataSource>
    {
        #region implementation

        protected override string MakeKey(XGT applicationItem)
        {
            return string.Format(BWU.J(576708), applicationItem.Id);
        }

        protected override Pelvedor.IDataSource MakeDataSource(XGT applicationItem)
        {
            // Passes no remote source. Whatever the two extra arguments do is decided inside BaseCMSDataSource.
            return new Pelvedor.BaseCMSDataSource(applicationItem, null, true);
        }

        #endregion
    }
}
