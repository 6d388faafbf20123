namespace Pelvedor
{
    /// <summary>
    /// An empty piece of <see cref="NetworkRequest"/>: the copies' names for <see cref="MakeNextRequest"/>, the request for the
    /// next page of a paged feed (R in UAU and the Facebook data sources, Z in VideoVimeoChannelDataSource and
    /// WVL, J in InstagramDataSource and A.8), are now written MakeNextRequest.
    /// </summary>
    internal partial class NetworkRequest
    {
    }
}
