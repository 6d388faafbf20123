/*
 * Declares a delegate that produces a TResult from a fallback value and a YXD request.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Pelvedor;
using Log = Android.Util.Log;

namespace A
{
    #region interface
    internal delegate TResult FallbackHandler<TResult, TFallback>(TFallback fallback, YXD<TResult> request); 
    #endregion
}
