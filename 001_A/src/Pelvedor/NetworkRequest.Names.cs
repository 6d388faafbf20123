namespace Pelvedor
{
    /// <summary>
    /// The names that copies of the framework in A/ give <see cref="MakeNextRequest"/>, the request for the
    /// next page of a paged feed (R in UAU and the Facebook data sources, Z in VideoVimeoChannelDataSource and
    /// WVL, J in InstagramDataSource and A.8).
    /// </summary>
    internal partial class NetworkRequest
    {
    }
}
