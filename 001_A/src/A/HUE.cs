/*
 * Extends UAE with H overloads that take a string or a JToken together with an
 * HttpListenerContext.
 */
using System.Net;
using Pelvedor;
using Newtonsoft.Json.Linq;

namespace A
{
    internal interface HUE : UAE
    {
        bool H(string I, HttpListenerContext W);
        bool H(JToken I, HttpListenerContext W);
    }
}
