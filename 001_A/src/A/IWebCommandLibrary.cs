/*
 * Command library that runs a string or JSON command against an HttpListenerContext and returns a
 * bool.
 */
using System.Net;

using Newtonsoft.Json.Linq;

namespace A
{
    internal interface IWebCommandLibrary : ICommandLibrary
    {
        bool Execute(string command, HttpListenerContext context);
        bool Execute(JToken command, HttpListenerContext context);
    }
}
