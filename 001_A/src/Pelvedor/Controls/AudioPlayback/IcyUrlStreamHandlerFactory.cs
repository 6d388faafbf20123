namespace Pelvedor.Controls.AudioPlayback
{
    /// <summary>
    /// Set once per process (Java.Net.URL.SetURLStreamHandlerFactory) by the streaming players: http URLs then open
    /// through IcyURLStreamHandler, so that shoutcast streams answering "ICY 200 OK" can be read. Other protocols get
    /// no handler and keep their default one.
    /// </summary>
    public class IcyUrlStreamHandlerFactory : Java.Lang.Object, Java.Net.IURLStreamHandlerFactory
    {
        public Java.Net.URLStreamHandler CreateURLStreamHandler(string protocol)
        {
            return protocol == "http" ? new IcyURLStreamHandler() : null;
        }
    }
}
