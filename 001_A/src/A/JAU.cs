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
    internal sealed class JAU : WTJ<QRT>
    {
        #region implementation

        protected override string FPT(XGT applicationItem)
        {
            return string.Format(BWU.J(576708), applicationItem.Id);
        }

        protected override QRT EPT(XGT applicationItem)
        {
            // Passes no remote source. Whatever the two extra arguments do is decided inside YRT.
            return new YRT(applicationItem, null, true);
        }

        #endregion
    }
}
