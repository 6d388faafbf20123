/*
 * Extends the Pelvedor command handler with two bool-returning HE overloads, taking a string or a
 * JToken along with an HttpListenerContext.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace A
{
    internal interface PRL : Pelvedor.ICommandHandler
    {
        bool HE (string H, HttpListenerContext O);
        bool HE (JToken H, HttpListenerContext O);
    }
}
