/*
 * Declares a command handler that also takes HTTP listener requests as strings or JSON tokens.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace A
{
	internal interface ILiveRequestHandler : Pelvedor.ICommandHandler
	{
		bool HandleRequest(string message, HttpListenerContext context);

		bool HandleRequest(JToken message, HttpListenerContext context);
	}
}
