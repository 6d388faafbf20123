/*
 * Runs an outgoing HTTP call described by an ExternalWebCall and turns the outcome into an
 * ExternalWebCallResult. Execute builds the URI from the call's URL and parameters, applies its
 * headers, writes the body for non-GET methods, reads the whole response as text and reports
 * progress through the call: 1 at start, 1 to 50 while uploading, 50 to 100 while downloading. On
 * a transient network failure with retries left, the user is asked, and on an answer of 1 a
 * RetryTask holding the call as JSON is queued; each run of that task lowers the retry count and
 * calls Execute again. ExecuteAsync and ExecuteInBackground run Execute off the calling thread.
 */
using Pelvedor.IoC;
using Pelvedor.Web.Services.Description;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Pelvedor.Services;
using Newtonsoft.Json;

namespace Pelvedor
{
	[RegisterService( typeof( IExternalWebCallService ) )]
	internal sealed class ExternalWebCallService : IExternalWebCallService
	{
		public ExternalWebCallService()
		{
		}

		/// <summary>
		/// Exceptions raised after the debug log line land in the catch and come back as a result,
		/// so callers read Cancelled, Error and Result instead of catching. Prepare runs before the
		/// URL, parameters, headers or body are read.
		/// </summary>
		public ExternalWebCallResult Execute( ExternalWebCall call )
		{
			DebugLog.Write( StringTable.Get( 489400 ), call );
			try
			{
				call.Prepare();
				call.SetProgress( 1 );
				// Existing URL query values are merged with the call's parameters; the collection's
				// ToString URL-encodes every value once when the URI is rebuilt.
				var uriBuilder = new UriBuilder( call.Url );
				NameValueCollection query = HttpUtility.ParseQueryString( uriBuilder.Query );
				NameValueCollection parameters = call.GetParameters();
				if ( parameters != null )
				{
					query.Add( parameters );
				}
				// The getter joins all values of a key with commas and the setter replaces them,
				// so a key present both in the URL and in the parameters ends up as one value: a=1
				// in the URL plus a=2 in the parameters gives a=1,2.
				foreach ( string key in query.AllKeys )
				{
					query[ key ] = query[ key ];
				}
				uriBuilder.Query = query.ToString();
				var request = (HttpWebRequest)WebRequest.Create( uriBuilder.Uri );
				request.Method = call.HttpMethod.ToString();
				WebHeaderCollection headers = call.GetHeaders();
				// The three values start from string table defaults and are applied only when the
				// call supplies a header collection. A header matching one of the table keys,
				// ignoring case, replaces its default and is removed from the collection before
				// the collection is assigned.
				if ( headers != null )
				{
					string contentType = StringTable.Get( 495947 );
					string accept = StringTable.Get( 495947 );
					string userAgent = StringTable.Get( 138081 );
					if ( headers.AllKeys.Contains( StringTable.Get( 517463 ), StringComparer.OrdinalIgnoreCase ) )
					{
						contentType = headers[ StringTable.Get( 517463 ) ];
						headers.Remove( StringTable.Get( 517463 ) );
					}
					if ( headers.AllKeys.Contains( StringTable.Get( 517488 ), StringComparer.OrdinalIgnoreCase ) )
					{
						accept = headers[ StringTable.Get( 517488 ) ];
						headers.Remove( StringTable.Get( 517488 ) );
					}
					if ( headers.AllKeys.Contains( StringTable.Get( 517501 ), StringComparer.OrdinalIgnoreCase ) )
					{
						accept = headers[ StringTable.Get( 517501 ) ];
						headers.Remove( StringTable.Get( 517501 ) );
					}
					request.Headers = headers;
					request.ContentType = contentType;
					request.Accept = accept;
					request.UserAgent = userAgent;
				}
				// A request stream is opened for every method except GET, so a body is written, empty
				// when Body is null; GET sends no body.
				using ( Stream requestStream = string.Equals( request.Method, WebRequestMethods.Http.Get, StringComparison.OrdinalIgnoreCase ) ? null : request.GetRequestStream() )
				{
					if ( requestStream != null )
					using ( var upload = new ProgressStream( requestStream, null ) )
					{
						// Upload progress maps bytes written onto the 1 to 50 band; ExpectedWrite
						// is set to the UTF-8 body length before writing so the fraction has a
						// denominator.
						upload.Progress += ( transferred, expected, chunk, finished ) => this.ReportProgress( call, 1, 50, transferred, expected );
						byte[] body = Encoding.UTF8.GetBytes( call.Body ?? string.Empty );
						upload.ExpectedWrite = body.Length;
						upload.Write( body, 0, body.Length );
						upload.Close();
					}
					// An HTTP error status makes GetResponse throw a WebException with status
					// ProtocolError, which IsTransientFailure rejects, so such responses end as
					// failed results.
					WebResponse response = request.GetResponse();
					using ( Stream responseStream = response.GetResponseStream() )
					{
						using ( var download = new ProgressStream( responseStream, null ) )
						{
							download.Progress += ( transferred, expected, chunk, finished ) => this.ReportProgress( call, 50, 100, transferred, expected );
							// The response's content length is used, as the stream's Length throws on
							// streams that do not support seeking.
							download.ExpectedRead = ValueConverter.ToInt32( response.ContentLength );
							// The whole body is read into one string, so download progress
							// advances as the reader pulls chunks. The text is stored on the call
							// and also returned as Result.
							var reader = new StreamReader( download );
							string text = reader.ReadToEnd();
							download.Close();
							call.SetResponse( text );
							var result = new ExternalWebCallResult( call );
							result.Cancelled = false;
							result.Error = null;
							result.Result = text;
							return result;
						}
					}
				}
			}
			catch ( Exception exception )
			{
				// A retry is offered only while RetriesOnFailure is above zero and the failure is
				// transient. The answer arrives later through the callback, so a Cancelled result
				// returns at once whatever the user picks, and only an answer of 1 queues the
				// task.
				if ( call.RetriesOnFailure > 0 )
				{
					if ( IsTransientFailure( exception ) )
					{
						var retryTask = new RetryTask( call );
						Platform.Ui.Current.AskQuestion( Localization.Texts[ StringTable.Get( 322064 ) ], Localization.Texts[ StringTable.Get( 322128 ) ], new string[] { Localization.Texts[ StringTable.Get( 110797 ) ], Localization.Texts[ StringTable.Get( 322528 ) ] }, answer =>
						{
							if ( answer == 1 )
							{
								ITaskQueue queue = ServiceLocator.Current.Resolve<ITaskQueue>();
								queue.Enqueue( retryTask );
							}
						}, false );
						var cancelled = new ExternalWebCallResult( call );
						cancelled.Cancelled = true;
						cancelled.Result = null;
						cancelled.Error = null;
						return cancelled;
					}
				}
				// Non-transient failures, and any failure once the retry count has reached zero,
				// return the exception in Error.
				var failed = new ExternalWebCallResult( call );
				failed.Cancelled = false;
				failed.Result = null;
				failed.Error = exception;
				return failed;
			}
		}

		/// <summary>
		/// Only a WebException whose status points at name lookup, connection, sending, keep-alive,
		/// timeout or an unknown error counts as transient. Every other exception type, and
		/// statuses such as ProtocolError, are final.
		/// </summary>
		private static bool IsTransientFailure( Exception exception )
		{
			var webException = exception as WebException;
			if ( webException == null )
			{
				return false;
			}
			switch ( webException.Status )
			{
				case WebExceptionStatus.NameResolutionFailure:
				case WebExceptionStatus.ConnectFailure:
				case WebExceptionStatus.SendFailure:
				case WebExceptionStatus.ConnectionClosed:
				case WebExceptionStatus.KeepAliveFailure:
				case WebExceptionStatus.Timeout:
				case WebExceptionStatus.ProxyNameResolutionFailure:
				case WebExceptionStatus.UnknownError:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Execute has its own catch, so the task normally completes with a result that carries any
		/// error instead of faulting.
		/// </summary>
		public Task<ExternalWebCallResult> ExecuteAsync( ExternalWebCall call )
		{
			DebugLog.Write( StringTable.Get( 489400 ), call );
			return Task.Run( () => this.Execute( call ) );
		}

		/// <summary>
		/// Callbacks run on the thread-pool thread. onError is called only for a result with an
		/// Error; with an Error but no onError, neither callback runs. Cancelled results carry no
		/// Error, so they reach onSuccess. Exceptions from Execute or from either callback are
		/// logged as a warning and not rethrown.
		/// </summary>
		public void ExecuteInBackground( ExternalWebCall call, Action onSuccess = null, Action<Exception> onError = null )
		{
			DebugLog.Write( StringTable.Get( 489400 ), call );
			ThreadPool.QueueUserWorkItem( state =>
			{
				try
				{
					ExternalWebCallResult result = this.Execute( call );
					if ( result != null )
					{
						if ( result.Error != null && onError != null )
						{
							onError( result.Error );
							return;
						}
						if ( result.Error == null && onSuccess != null )
						{
							onSuccess();
						}
					}
				}
				catch ( Exception exception )
				{
					Log.Warning( StringTable.Get( 599806 ), new object[] { exception.ToString() } );
				}
			} );
		}

		/// <summary>
		/// Maps transferred of expected onto the band from..to. For 50 to 100 with 300 of 1200
		/// bytes, the fraction 0.25 gives an offset of 12.5 and a progress of (int)62.5 = 62.
		/// Nothing is reported while expected is zero or negative.
		/// </summary>
		private void ReportProgress( ExternalWebCall call, int from, int to, int transferred, int expected )
		{
			if ( expected > 0 )
			{
				int range = to - from;
				float fraction = (float)transferred / (float)expected;
				float offset = range * fraction;
				call.SetProgress( (int)( from + offset ) );
			}
		}

		/// <summary>
		/// Queued form of a failed call, which keeps the call as JSON text in Serialized and
		/// rebuilds it when run.
		/// </summary>
		internal sealed class RetryTask : QueuedTask
		{
			private string serialized;

			internal RetryTask()
			{
			}

			internal RetryTask( ExternalWebCall call ) : this()
			{
				Name = string.Format( StringTable.Get( 517752 ), call.Url );
				Store( call );
			}

			public string Serialized
			{
				get
				{
					return serialized;
				}
				set
				{
					serialized = value;
				}
			}

			/// <summary>
			/// If serialization fails, the error is logged and Serialized stays unset. Restore then
			/// yields null and Run returns false.
			/// </summary>
			private void Store( ExternalWebCall call )
			{
				try
				{
					Serialized = JsonConvert.SerializeObject( call );
				}
				catch ( Exception exception )
				{
					Log.Error( StringTable.Get( 517522 ), new object[] { exception } );
				}
			}

			/// <summary>
			/// Empty text and unreadable JSON both give null, so Run skips the retry.
			/// </summary>
			private ExternalWebCall Restore()
			{
				if ( string.IsNullOrEmpty( Serialized ) )
				{
					return null;
				}
				try
				{
					return JsonConvert.DeserializeObject<ExternalWebCall>( Serialized );
				}
				catch ( Exception exception )
				{
					Log.Error( StringTable.Get( 517635 ), new object[] { exception } );
					return null;
				}
			}

			/// <summary>
			/// Returns true once a retry was executed, whatever its outcome. It returns false when
			/// offline, when nothing could be restored or when no retries remain. The count is
			/// lowered before Execute, and a new failure serializes that lower count into the next
			/// RetryTask: with RetriesOnFailure 2 the user can be asked twice, and the third
			/// failure, at 0, returns a plain failed result.
			/// </summary>
			internal override bool Run()
			{
				if ( NetworkState.IsOnline )
				{
					ExternalWebCall call = Restore();
					if ( call != null )
					{
						if ( call.RetriesOnFailure > 0 )
						{
							call.RetriesOnFailure -= 1;
							IExternalWebCallService service = ServiceLocator.Current.Resolve<IExternalWebCallService>();
							service.Execute( call );
							return true;
						}
					}
				}
				return false;
			}
		}
	}
}
