/*
 * Reports whether a TCP connection to host N on port U can be opened, caching the answer for five
 * seconds. V runs the connect attempt on a new thread and waits at most timeoutSec seconds; an
 * attempt still running then counts as offline for that call.
 */
using System;
using A;
using System.Net.Sockets;

using Pelvedor.Core;

namespace Pelvedor.Core
{
	static class OWI
	{
		public const string N = "google.com";
		public const int U = 80;

		internal static bool V(int timeoutSec)
		{
			// lastSucceeded starts 60 s in the past, so the first call always checks. It is
			// stamped when a check begins, whatever the result.
			if( global::System.Environment.TickCount - lastSucceeded < 5000 )
			{
				return isConnected;
			}

			lastSucceeded = global::System.Environment.TickCount ;

			if( _checkConnectionStart == null ) _checkConnectionStart = new System.Threading.ParameterizedThreadStart( CheckConnection );
			System.Threading.Thread t = new System.Threading.Thread( _checkConnectionStart );
			t.Name = ( "Check IsConnected" );
			t.Start();

			// On timeout the connect thread keeps running and may still set isConnected later.
			if( ! t.Join( timeoutSec * 1000 ) )
			{
				isConnected = false;
			}
			return isConnected;
		}

		static void CheckConnection(object argument)
		{
			TcpClient client = new TcpClient();
			try
			{
				client.Connect ( "google.com", 80 );
				isConnected = true;
			}
			catch ( Exception ex )
			{
				ZWI.H( "IsConnected", "Google", ex.ToString() );
				isConnected = false;
			}
			finally
			{
				if ( client != null ) client.Close ();
			}
		}

		static System.Threading.ParameterizedThreadStart _checkConnectionStart = null;
		static bool isConnected = false;
		static long lastSucceeded = global::System.Environment.TickCount - 60000;
	}
}
