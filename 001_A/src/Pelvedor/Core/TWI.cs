/*
 * Handles log entries and gathers log files for a shared instance U. G(sender, e) counts an entry,
 * builds a request URL from the UTC time and the session id, and passes it to DRI.J with two
 * callbacks that append the entry or an error line to the path they are given. Any exception there
 * is swallowed. Z, when RHU.IsOnline, collects log file names from each VQI.PU entry into _buffer
 * and counts them. G() prints the buffer size, last send time and both counters.
 */
using Pelvedor;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace Pelvedor.Core
{
	sealed class TWI
	{
		/// <summary>
		/// VQI is resolved from the service locator when the instance is built, which for U happens
		/// on first use of the type.
		/// </summary>
		public TWI()
		{
			_LogInfo = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
		}

		internal static TWI U = new TWI();

		internal static void G(object sender, A.Logger.LogItem e)
		{
			try
			{
				U._Diaginfo[1]++;

				Pelvedor.ApplicationInfo appInfo = AJI.MitaDex.BI;
				string url = string.Format(
					( "http://api.pelvedor.net/v2/dream/setLog" + "?do=addItem" + "&date={0}" + "&session={1}"),
					DateTime.UtcNow,
			 		e.Session?.Replace( ( "session-" ), string.Empty ) ?? string.Empty
				);

				DRI.J( appInfo, url, s => System.IO.File.AppendAllText( s, e.ToString() ), s => System.IO.File.AppendAllText( s, string.Format( ( "\r\n--error {0} {1} {2} {3}\r\n" ), DateTime.UtcNow, e.Session ?? ( "session-NOT_SET" ), USI.AppTitle, USI.BuildConfiguration ) ) );
			}
			catch
			{
			}
		}

		internal string G()
		{
			StringBuilder sb = new StringBuilder();
			try
			{
				sb
				.AppendFormat( ( "\r\n--statistics:\t({0}, {1})" ), _buffer.Count, _lastSendToServerUtc )
				.AppendFormat( ( "\r\n--counter:\t({0}, {1})" ), _Diaginfo[0], _Diaginfo[1] );
			}
			catch( Exception e )
			{
				sb.AppendFormat( ( "\r\n--error: {0}" ), e.ToString() );
			}
			return sb.ToString();
		}

		public void asf()
		{
		}

		public void D()
		{
		}

		public void Z()
		{
			try
			{
				if( RHU.IsOnline )
				{
					U.SendMessagesAsyncToServer();
					U.D();
				}
			}
			catch( Exception e )
			{
				ZWI.IU( ( "SRDI.log CheckTimers" ), e.ToString() );
			}
		}

		void SendMessagesAsyncToServer()
		{
			lock( this )
			{
				int buffercount = _buffer.Count;
				List<string> filenames = DRI.T( Pelvedor.ApplicationInfo.Empty, ( "PelvedorLogger.log" ), 60 * 8, false, 3 );
				// All is used only to visit every entry, since CollectLogFiles always returns
				// true.
				_LogInfo.PU.All( CollectLogFiles );

				// Adds the number of file names gained in this pass.
				_Diaginfo[0] += _buffer.Count - buffercount;
			}
		}

		/// <summary>
		/// Runs at most once per interval. The finally block pushes the next allowed time forward
		/// even on failure, and the initial value one day back lets the first call through.
		/// </summary>
		void CheckBuffer()
		{
			if( _lastSendToServerUtc >= DateTime.UtcNow ) return;
			try
			{
				AJI.MitaDex.VI();
			}
			catch( System.Threading.ThreadAbortException )
			{
				/* Avoid "Thread was being aborted." */
			}
			catch( Exception e )
			{
				ZWI.C( string.Format( ( "Start CheckBuffer\r\n{0}\r\nEnd CheckBuffer" ), e.Message ) );
			}
			finally
			{
				_lastSendToServerUtc = DateTime.UtcNow.Add( _minuteIntervalForServerRequests );
			}
		}

		bool CollectLogFiles( KeyValuePair<string, Pelvedor.ApplicationInfo> item )
		{
			List<string> list = DRI.T( item.Value, ( "PelvedorLogger.log" ), 60 * 8, true, 3 );
			if( list.Count > 0 ) _buffer.AddRange( list );
			return true;
		}

		VQI _LogInfo = null;

		List<string> _buffer = new List<string>();

		DateTime _lastSendToServerUtc = DateTime.UtcNow.AddDays( -1 );

		TimeSpan _minuteIntervalForServerRequests = new TimeSpan( 0, 5, 0 );

		/// <summary>
		/// Index 0 counts collected file names and index 1 counts handled log entries.
		/// </summary>
		int[] _Diaginfo = new int[2] { 0, 0 };
	}
}
