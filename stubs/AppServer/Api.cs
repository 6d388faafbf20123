// Part of the app builder's server stand-in (stubs/AppServer): the HTTP API under the app's ApiUrl.
using System.Net;

namespace AppServer
{
	internal sealed class Api
	{
		readonly Server server;

		internal Api(Server server)
		{
			this.server = server;
		}

		internal bool Handle(HttpListenerContext context)
		{
			return false;
		}
	}
}
