/*
 * Connector registered under four DataConnector attributes that keys application items by Id and
 * serves each one from a BaseCMSDataSource.
 */
namespace A
{
    [Pelvedor.DataConnector("VideoLosseVideosDataSource", 0)]
    [Pelvedor.DataConnector("VideoVimeoChannelDataSource", 0)]
    [Pelvedor.DataConnector("VideoUStreamDataSource", 0)]
    [Pelvedor.DataConnector("VideoNew", 3, "Losse videos")]
    internal sealed class JAU : Pelvedor.DataConnector<Pelvedor.IDataSource>
    {
        #region implementation

        /// <summary>
        /// The key depends only on the item's Id through a resource format, so items with the same
        /// Id share a key.
        /// </summary>
        protected override string MakeKey(Pelvedor.ApplicationItem applicationItem)
        {
            return string.Format(BWU.J(576708), applicationItem.Id);
        }

        protected override Pelvedor.IDataSource MakeDataSource(Pelvedor.ApplicationItem applicationItem)
        {
            // Passes no remote source. Whatever the two extra arguments do is decided inside BaseCMSDataSource.
            return new Pelvedor.BaseCMSDataSource(applicationItem, null, true);
        }

        #endregion
    }
}
