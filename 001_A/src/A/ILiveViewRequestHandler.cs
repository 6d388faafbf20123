/*
 * Handles a live-view message, as a raw string or a parsed JToken, against an HttpListenerContext.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace A
{
    internal interface ILiveViewRequestHandler : FAR
    {
        bool HandleRequest(string message, HttpListenerContext context);
        bool HandleRequest(JToken message, HttpListenerContext context);
    }
}
