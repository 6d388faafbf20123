/*
 * Declares a parser that builds a result from a file path and a YXD request.
 */
using System.Net.Http;

namespace A
{
	#region interface
	internal delegate TResult FileResponseParser<TRequest, TResult>(string filepath, YXD<TRequest> request); 
	#endregion
}
