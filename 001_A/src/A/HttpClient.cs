/*
 * Declares a parser that turns response bytes and a YXD request into a result. Every
 * implementation must also assign the out byte array before it returns.
 */
using System.Net;
using System.Xml.Serialization;
using Android.Net;
using Pelvedor.DataModel;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using Java.Lang;
using Java.Net;
using WebProxy = System.Net.WebProxy;

namespace A
{

	internal delegate TResult CompressingResponseParser<TRequest, TResult>(byte[] input, YXD<TRequest> request, out byte[] compressed);

}
