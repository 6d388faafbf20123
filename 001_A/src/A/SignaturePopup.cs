using System;
using System.Data;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.IxvoVo;
using Newtonsoft.Json;

namespace A
{
    [UXQ("WP7MarketPlace")]
    [UXQ("Excel")]
    [UXQ("WindowsPhoneNew")]
    [UXQ("Pushberichten")]
    [UXQ("Entity")]
    [UXQ("HtmlPublish")]
    [UXQ("Custom")]
    [UXQ("GoogleSpreadsheet")]
    [UXQ("Sjabloonkeuze")]
    [UXQ("AmazonStore")]
    [UXQ("LikeProvider")]
    [UXQ("iOS")]
    [UXQ("GooglePlay")]
    [UXQ("ServiceProvider")]
    [UXQ("Webservice")]
    [UXQ("Application")]
    [UXQ("WindowsPhone")]
    [UXQ("Amazon")]
    [UXQ("MenuStyling")]
    [UXQ("Web service")]
    internal sealed class IXQ : EY
    {
        /// <summary>
        /// Plain backing field for the ApplicationItem property, with no checks or side effects.
        /// </summary>
        private ApplicationItem applicationItem;

        internal const string SDQ = "LoginDescription";

        internal const string EDQ = "EnableGeoPush";

        public IXQ()
        {
        }

        public ApplicationItem ApplicationItem
        {
			get { return applicationItem; }
            set { applicationItem = value; }
        }
    }

    internal sealed class HXQ : TXQ
    {
        private Pelvedor.IxvoVo.MobileWebService webService;

        public HXQ()
        {
        }

        /// <summary>
        /// Adding or removing a handler dereferences webService, so both event accessors need Q to
        /// have run first.
        /// </summary>
        public event TransferProgressDelegate I {
            add { webService.T += value; }
            remove { webService.T -= value; }
        }

        public event Pelvedor.ProgressCallback T
        {
            add { webService.I += value; }
            remove { webService.I -= value; }
        }

		public void Q (string serviceUrl)
        {
            // Each call to Q replaces the service object, so handlers attached to an earlier
            // instance stay on that old object.
            this.webService = new global::Pelvedor.IxvoVo.MobileWebService();
            this.webService.R = serviceUrl;
            try
            {
                var serviceUri = new Uri(this.webService.R);
                var servicePoint = System.Net.ServicePointManager.FindServicePoint(serviceUri);
                // Expect100Continue is turned off on the shared ServicePoint for this URI, which
                // affects every request to the same host in the process.
                if (servicePoint != null && servicePoint.Expect100Continue)
                {
                    ERC.ZQ("Warning, service '{0}' expects 100-continue", new object[] { this.webService.R });
                    servicePoint.Expect100Continue = false;
                }
            }
            catch
            {
                ERC.X("Internal error when trying to dodge 100-continue bug", new object[0]);
            }
            this.webService.T += (int transferred, int total, int step, bool completed) =>
            {
                // Example: 50 of 200 bytes, not completed, gives percent 25 and progress 10 +
                // 1500/200 = 17. When completed is set, 30 more is added, giving 47.
                int progress = 10, percent = 0;
                if (completed)
                {
                    progress += 30;
                }
                if (total > 0)
                {
                    percent = 100 * transferred / total;
                    progress += 30 * transferred / total;
                }
                // Nothing is reported until at least one percent has moved, and nothing is
                // reported when total is zero.
                if (percent > 0)
                {
                    this.webService.R(progress, string.Format("progress_bytes_transfered", percent, IPQ.W(total), step));
                }
            };

        }

		/// <summary>
		/// Strict path: the sender ID must be present and must not be Guid.Empty.
		/// </summary>
		internal DataSet H (ZWC request) { 
			return H(request, false); 
		}

		/// <summary>
		/// Used by every public request method. It also lets a request through when the sender ID
		/// is Guid.Empty, as during device registration.
		/// </summary>
		internal DataSet J(ZWC request) {
			return H(request, true); 
		}

		private DataSet H(ZWC request, bool allowUnregistered = false)
        {
            if (this.webService == null)
            {
                ERC.CQ("connect_server", new object[] { });
                return null;
            }
            var senderId = CMC.amt(CMC.T(request.Data, "SenderApplicationID", "Exchange message need SenderApplicationID metatag"));
            // Given the precedence, a missing ID always rejects the request. Guid.Empty rejects it
            // only when allowUnregistered is false.
            if (!senderId.HasValue || !allowUnregistered && senderId == Guid.Empty)
            {
                ERC.X("MitaDex applicaiton < {0} > can't call during registration. Needs to wait for device registration", new object[] { request.Name });
                return null;
            }
            using (var scope = new QSC(request.Name, false))
            using (var requestStream = new MemoryStream())
            {
                // The request writes itself into the stream. Its length is then set as the
                // service's H before the bytes are posted.
                request.I(requestStream);
                requestStream.Position = 0;
                this.webService.H = (int) requestStream.Length;
                byte[] responseBytes = null;
                try
                {
                    responseBytes = this.webService.PelvedorMethod(requestStream.ToArray());
                }
                catch (System.Net.WebException webException)
                {
                    // Every catch branch marks the request as failed and leaves responseBytes
                    // null, so execution falls through to the null return below.
                    request.GotError = true;
                    System.Net.HttpWebResponse httpResponse = webException.Response as System.Net.HttpWebResponse;
                    if (null != httpResponse)
                    {
                        // A 5xx reply that is also a ProtocolError is logged by both this check
                        // and the next one.
                        if ((int) httpResponse.StatusCode >= 500)
                        {
                            // { http-server-internal-error }
                            ERC.D("http_server_internal_error", new object[] { });
                        }
                    }
                    if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
                    {
                        // { http-error-on-request }
                        ERC.X("http_error_on_request", new object[] { });
                    }
                    if (webException.Status == System.Net.WebExceptionStatus.Timeout)
                    {
                        // { http-cant-connect-to-the-url }
                        ERC.X("http_cant_connect_to_the_url", new object[] { request.Name });
                    }
                }
                catch (System.Net.Http.HttpRequestException requestException)
                {
					request.GotError = true;
					var statusCode = GAQ.ajm (requestException);

                    if( statusCode >= 500 ) {
                        // { http-server-internal-error }
                        ERC.D("http_server_internal_error", new object[] { });
                    }

                }
                catch (System.Threading.ThreadAbortException)
                {
                    request.GotError = true;
                    ERC.CQ("threadabort_url", new object[] { request.Name });
                }
                catch (System.Net.Sockets.SocketException)
                {
                    request.GotError = true;
                }
                catch (System.Web.Services.Protocols.SoapException)
                {
                    request.GotError = true;
                }
                catch (System.Exception exception)
                {
                    request.GotError = true;
                    ERC.X("error_connecting_to_servicename_ex", new object[] { request.Name ?? "<димнГше Х Х╝ЯЮs>", exception.ToString() });
                }
                // Replies shorter than five bytes are treated the same as no reply.
                if (responseBytes == null || responseBytes.Length < 5)
                {
                    return null;
                }
                using (var responseStream = new MemoryStream(responseBytes))
                {
                    // The request object itself turns the reply bytes into the DataSet.
                    return request.apd(responseStream);
                }
            }
        }


        /// <summary>
        /// Sends a call-web-service message with Name, ServiceURL and ServiceMethod metadata.
        /// </summary>
        public DataSet C(string name, string serviceUrl, string serviceMethod)
        {
            ZWC message = CJC.MitaDex.BC(
                "call-web-service", default(Guid?)).I("Name", name
                ).I("ServiceURL", serviceUrl
                ).I("ServiceMethod", serviceMethod);
            return J(message);
        }

		/// <summary>
		/// Same message name as the overload above, but it identifies the service by application ID
		/// instead of by URL.
		/// </summary>
		public DataSet C (Guid applicationId, string serviceMethod)
		{
			ZWC message = CJC.MitaDex.BC( @"call-web-service", default(Guid?)).I("ApplicationId", applicationId).I("ServiceMethod", serviceMethod);
			return J( message );
		}

		/// <summary>
		/// Opens a web service session for a standard form. IsCrossLogin defaults to false.
		/// </summary>
		public DataSet N(Guid applicationId, ulong standardFormId, bool isCrossLogin = false)
		{
			ZWC message = CJC.MitaDex.BC( @"create-web-service-session", default(Guid?)
				).I( "ApplicationId", applicationId).I( "IsCrossLogin", isCrossLogin).I( "StandardFormId", standardFormId ) ;
			return J( message );
		}

		public DataSet G (ulong standardFormId)
		{
			ZWC message = CJC.MitaDex.BC( @"release-form-session", default(Guid?)
				).I( "StandardFormId", standardFormId );
			return J( message );
		}

		public DataSet W (string username)
		{
			ZWC message = CJC.MitaDex.BC( @"release-service-session", default(Guid?)
				).I( "Username", username );
			return J( message );
		}

		/// <summary>
		/// Same message as W, with the form ID added to narrow the release.
		/// </summary>
		public DataSet V (string username, ulong standardFormId)
		{
			ZWC message = CJC.MitaDex.BC( @"release-service-session", default(Guid?)
				).I( "StandardFormId", standardFormId).I( "Username", username );
			return J( message );
		}

		public DataSet Y (string username, ulong standardFormId)
		{
			ZWC message = CJC.MitaDex.BC( @"create-service-session", default(Guid?)
				).I( "StandardFormId", standardFormId ).I( "Username", username);
			return J( message );
		}



		/// <summary>
		/// Raw pass-through to the service. It skips the null-service check, the sender check and
		/// the exception handling above, so any exception reaches the caller.
		/// </summary>
		public byte[] H (byte[] data)
        {
            return this.webService.PelvedorMethod( data ) ;
		}
	}
}
