/*
 * Command handler that also takes a string or a JToken with an HttpListenerContext and returns a
 * bool.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace A
{
	internal interface UGA : Pelvedor.ICommandHandler
	{
		bool H(string H, HttpListenerContext Y);

		bool H(JToken H, HttpListenerContext Y);
	}
}
