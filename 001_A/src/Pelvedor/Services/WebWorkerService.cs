/*
 * Runs an external web call over HTTP and wraps the outcome in an ExternalWebCallResult. Execute
 * validates the call, merges the call's parameters into the URL query, sends the request with the
 * call's headers and body, passes the response text to call.HandleResponse and logs a timing
 * breakdown. When a connectivity error hits a call that still has retries left, an alert is shown.
 * Choosing "Retry later" queues an ExternalWebCallJanitorTask, which stores the call as JSON and
 * re-runs it once online, lowering RetriesOnFailure by one. Other errors are returned in Error
 * rather than thrown.
 */
using Pelvedor.IoC;
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Pelvedor.Services
{
	[IoC.ServiceRegistration(typeof (IWebWorkerService))]
	class WebWorkerService : IWebWorkerService
	{
		public async Task<ExternalWebCallResult> Execute (Pelvedor.ExternalWebCall call)
		{
			Log.InfoWithCategory("Web","External webcall");
			// Runs outside the try block, so a failure here is not turned into a result.
			Arg.NotNull ("webCall", call);
			
			// The slots hold the start, the moment just before sending, the moment headers arrive
			// and the moment the body has been read. The log shows the total time, then the setup,
			// wait and read spans, then the time spent after reading.
			DateTime[] timing = new [] { DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow };
			try {
				call.Validate ();

				call.ReportProgress (1);

				// fix query string
				UriBuilder built = new UriBuilder (call.Url);
				// NameValueCollection.Add appends values instead of replacing them. So a URL query
				// "a=1" plus a parameter a=2 becomes "a=1&a=2".
				NameValueCollection qs = HttpUtility.ParseQueryString (built.Query);
				var parameters = call.ToParameterCollection ();
				if (parameters != null) {
					qs.Add (parameters);
				}
				// Each value is encoded once here and keeps its own pair, because the query string
				// is written back into the URI as is.
				var query = new StringBuilder ();
				foreach (string key in qs.AllKeys) {
					// A key without values is written with one empty value. A null key, which
					// comes from a bare query entry such as "flag", is written without "key=".
					foreach (string value in qs.GetValues (key) ?? new [] { string.Empty }) {
						if (query.Length > 0)
							query.Append ('&');
						if (key != null)
							query.Append (HttpUtility.UrlEncode (key)).Append ('=');
						query.Append (HttpUtility.UrlEncode (value));
					}
				}
				built.Query = query.ToString ();
				var resolved = built.Uri;

				string result = null;
				Log.Info ("Resolved: {0}", resolved);
				using (var http = HttpClientExtensions.Create ().WithHeaders (call.Headers)) {
					using (var request = new HttpRequestMessage (new HttpMethod (call.HttpMethod.ToString ()), resolved)) {
						// Defaults to JSON unless the headers carry "content-type". A body is
						// attached only for methods other than GET, and a null body is sent as an
						// empty string.
						string contentType = "application/json";
						if (call.Headers.ContainsKey ("content-type")) {
							contentType = call.Headers ["content-type"];
						}
						if (request.Method != HttpMethod.Get) {
							request.Content = new StringContent (call.Body ?? string.Empty, Encoding.UTF8, contentType);
						}
						try {
							timing[1] =DateTime.UtcNow;
							// SendAsync does not throw on an error status code, so the response
							// text of any status reaches HandleResponse.
							using (var response = await http.SendAsync (request)) {
								timing[2] = DateTime.UtcNow;
								result = await response.Content.ReadAsStringAsync ();
							
								timing[3] = DateTime.UtcNow;
								call.HandleResponse (result);
							}
						} finally {
							Log.InfoWithCategory ("Web", "webworker [{0} {1}/{2}/{3}/{4}] {5}", SharedUtil.DurationSince (timing [0]), SharedUtil.Duration (timing [0], timing [1]), SharedUtil.Duration (timing [1], timing [2]), SharedUtil.Duration (timing [2], timing [3]), SharedUtil.DurationSince (timing [3]), resolved);
						}
					}
				}
				return new ExternalWebCallResult (call) {
						Cancelled = false,
						Error = null,
						Result = result
				};
			} catch (Exception e) {
				// Retries apply only when RetriesOnFailure is above zero and Retry classifies the
				// error as a connectivity problem. The result then has Cancelled set and Error
				// left empty. Button index 1 is "Retry later".
				if (call.RetriesOnFailure > 0 && Retry (e)) {
					var task = new ExternalWebCallJanitorTask (call);
					AppData.Services.IUIService.ShowAlertMessage (
						L.S["Are you offline?"],
						L.S["Oops we ran into an error, maybe you are offline?\r\n\r\nShould we retry once you get back online?"],
						new [] { L.S["Cancel"], L.S["Retry later"] },
						buttonIndex => {
							if (buttonIndex == 1) {
								ServiceLocator.Default.Resolve<IJanitorService> ().EnqueueTask (task);
							}
						},
						false);
					return new ExternalWebCallResult (call) {
						Cancelled = true,
						Result = null,
						Error = null
					};
				}
				return new ExternalWebCallResult (call) {
					Cancelled = false,
					Result = null,
					Error = e
				};
			}
		}
		/// <summary>
		/// Synchronous interface form. It blocks on the task's Result, and running Execute on the
		/// thread pool keeps its awaits from resuming on the blocked caller's context. Exceptions
		/// arrive wrapped in AggregateException.
		/// </summary>
		ExternalWebCallResult IWebWorkerService.Execute (ExternalWebCall webCall)
		{
			return Task.Run (() => Execute (webCall)).Result;
		}

		public System.Threading.Tasks.Task<ExternalWebCallResult> ExecuteAsync (Pelvedor.ExternalWebCall webCall)
		{
			Arg.NotNull ("webCall", webCall);
			return Execute (webCall);
		}

		/// <summary>
		/// Maps current/total onto the range from startPercentage to maxPercentage. With start 10,
		/// max 90 and current 50 of 200, the rate is 0.25, the offset is 20 and 30 is reported.
		/// Nothing is reported when total is zero or negative.
		/// </summary>
		private void HandleStreamProgress (ExternalWebCall webCall, int startPercentage, int maxPercentage, int current, int total)
		{
			if (total > 0) {
				// calculate the range for this process
				int range = maxPercentage - startPercentage;
				// determine where we are
				float rate = current / (float)total;
				float value = range * rate;
				// report back the progress
				webCall.ReportProgress ((int)(startPercentage + value));
			}
		}

		internal class ExternalWebCallJanitorTask : JanitorTask
		{

			public string Serialized {
				get;
				set;
			}
			internal ExternalWebCallJanitorTask ()
			{
			}

			internal ExternalWebCallJanitorTask (ExternalWebCall webCall)
				: this ()
			{
				this.Name = string.Format ("External webcall to {0}", webCall.Url);
				Serialize (webCall);
			}

			/// <summary>
			/// If serialization fails, Serialized stays null, so Execute later finds no call and
			/// returns false.
			/// </summary>
			void Serialize (ExternalWebCall webCall)
			{
				try {
					this.Serialized = JsonConvert.SerializeObject (webCall);
				} catch (Exception ex) {
					Log.Warning ("Could not serialize ExternalWebCall for JanitorTask: {0}", ex);
				}
			}

			ExternalWebCall Deserialize ()
			{
				if (string.IsNullOrEmpty (this.Serialized))
					return null;
				try {
					return JsonConvert.DeserializeObject<ExternalWebCall> (this.Serialized);
				} catch (Exception ex) {
					Log.Warning ("Could not deserialize ExternalWebCall for JanitorTask: {0}", ex);
					return null;
				}
			}

			/// <summary>
			/// Returns true only when online and a stored call with retries left was run again. The
			/// call runs synchronously through the interface Execute, and its result is not
			/// checked, so true means a new attempt was made.
			/// </summary>
			internal override bool Execute ()
			{
				if (NetworkManager.IsOnline) {
					ExternalWebCall call = Deserialize ();
					if (call != null && call.RetriesOnFailure>0) { // small extra check
						call.RetriesOnFailure--;
						ServiceLocator.Default.Resolve<IWebWorkerService> ().Execute (call);
						return true;
					}

				}
				return false;
			}
		}
#region Retry
		/// <summary>
		/// An HttpRequestException is converted with AsWebException before its status is checked.
		/// Only the listed statuses count as connectivity failures; any other status, or any
		/// non-web exception, gives false.
		/// </summary>
		static bool Retry (Exception e)
		{
			if (e is HttpRequestException) {
				e = (e as HttpRequestException).AsWebException ();
			}
			if (!(e is WebException))
				return false;
			switch ((e as WebException).Status) {
			case WebExceptionStatus.NameResolutionFailure:
			case WebExceptionStatus.ProxyNameResolutionFailure:
			case WebExceptionStatus.ConnectFailure:
			case WebExceptionStatus.SendFailure:
			case WebExceptionStatus.ConnectionClosed:
			case WebExceptionStatus.KeepAliveFailure:
			case WebExceptionStatus.Timeout:
			case WebExceptionStatus.UnknownError:
				return true;
			default:
				return false;
			}
		}
#endregion

	}
}
