using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Web.Services.Protocols;
using Pelvedor.IxvoVo;
using Android.Content;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Sends requests to the web service and returns their results as data sets.
    /// </summary>
    internal sealed class DataManager : WIL
    {
        private MobileWebService WebService;

        /// <summary>
        /// Forwards the transfer progress event of the web service
        /// </summary>
        public event TransferProgressDelegate ReportTransferProgress
        {
            // Handlers attach straight to the web service. Setup must run first, because
            // WebService is null until then and adding a handler would throw.
            add => WebService.C += value;
            remove => WebService.C -= value;
        }

        /// <summary>
        /// Forwards the progress event of the web service
        /// </summary>
        public event ProgressCallback ReportProgress
        {
            add => WebService.D += value;
            remove => WebService.D -= value;
        }

        /// <summary>
        /// Setup URI for web service 
        /// </summary>
        /// <param name='uriString'>
        /// URI for web service 
        /// </param>
        public void Setup(string uriString)
        {
            // Every Setup call replaces the service, so handlers added to the old instance,
            // including on_TransferProgress, do not carry over.
            WebService = new MobileWebService();
            WebService.Url = uriString;

            try
            {
                // Turning off Expect100Continue makes the POST send its body at once instead of
                // waiting for a 100 Continue reply. Any failure here is only logged and setup goes
                // on.
                var srvPnt = ServicePointManager.FindServicePoint(new Uri(WebService.Url));
                if (srvPnt != null)
                {
                    if (srvPnt.Expect100Continue)
                    {
                        YK.H("Standard 100 continue mode enabled, disabling it...please wait.", WebService.Url);
                        srvPnt.Expect100Continue = false;
                    }
                }
            }
            catch
            {
                YK.U("This device doesn't support 100 continue mode!");
            }

            WebService.C += on_TransferProgress;
        }

        /// <summary>
        /// Reports the progress of a transfer of the web service
        /// </summary>
        private void on_TransferProgress(int bytes, int total, int speed, bool sending)
        {
            // Overall progress is 10 at the base, plus 30 while sending, plus up to 30 for data.
            // Example: sending, 500 of 1000 bytes gives 10+30+15 = 55 overall and 50% for the
            // data.
            int __overallProgress = 10;
            int __datarelatedprogress = 0;

            if (sending)
                __overallProgress += 30;
            if (total > 0)
            {
                // The arithmetic is done in long so that 100 * bytes does not overflow int on
                // large transfers.
                __datarelatedprogress = (int)(100L * bytes / total);
                __overallProgress += (int)(30L * bytes / total);
            }
                

            // Nothing is reported until at least 1% has moved or when total is 0, which avoids a
            // 0% update.
            if (__datarelatedprogress > 0)
                WebService.U(__overallProgress, string.Format("{0}% - {1} - {2} bps", __datarelatedprogress, IU.T(total), speed));
        }

        /// <summary>
        /// Does a request via the webservice that requires a session id.
        /// </summary>
        /// <returns>
        /// Dataset with the properties as passed in the document.
        /// </returns>
        /// <param name='document'>
        /// Document.
        /// </param>
        internal DataSet Get(KSL document)
        {
            return Get(document, false);
        }
        internal DataSet GetUnsecured(KSL document)
        {
            return Get(document, true);
        }

        private DataSet Get(KSL request, bool unsecured = false)
        {
            if (WebService == null)
            {
                YK.QL("DataManager isn't set up. Please use the Setup method.");
                return null;
            }

            // A missing sessionId turns into the empty Guid string. A value that can't be parsed
            // gives no value, and that is rejected even for unsecured calls.
            var __sessionId = BN.aem(BN.R(request.Data, "sessionId", Guid.Empty.ToString()));

            // Do some session id securing here, not on the webservice side, makes more sense for us
            if (!__sessionId.HasValue || (!unsecured && __sessionId == Guid.Empty))
            {

                YK.U("No session ID, couldn't call {0}", request.Name);
                return null;
            }

            // The LOL object lives for the whole request and is disposed when the request finishes
            // or returns early.
            using (
                new LOL(request.Name, false))
            {
                using (var __PostMemoryStream = new MemoryStream())
                {
                    // Write the document to the MS.
                    request.C(__PostMemoryStream);

                    // Prepare to read again from the beginning
                    __PostMemoryStream.Position = 0;
                    // Remember how many bytes we send
                    WebService.R = (int)__PostMemoryStream.Length;

                    byte[] __webResult = null;

                    try
                    {
                        __webResult = WebService.PelvedorMethod(__PostMemoryStream.ToArray());
                    }
                    catch (WebException ex)
                    {
                        // Every failure sets GotError and leaves __webResult null, so the method
                        // returns null instead of throwing.
                        request.GotError = true;
                        var __httpResponse = ex.Response as HttpWebResponse;
                        if (__httpResponse != null)
                        {
                            if ((int)__httpResponse.StatusCode >= 500)
                            {
                                YK.G("The server is temporarily unavailable.");
                            }
                        }
                        if (ex.Status == WebExceptionStatus.ProtocolError)
                        {
                            YK.U("The server was unable to process the given query! Try removing a filter!");
                        }
                        if (ex.Status == WebExceptionStatus.Timeout)
                        {
                            YK.U("The server encountered an unexpected problem, sorry! The problem is logged.", request.Name);
                        }
                    }
                    catch (System.Net.Http.HttpRequestException he)
                    {
                        request.GotError = true;
                        if (VTL.amj(he) >= 500)
                        {
                            YK.G("The server is temporarily unavailable.");
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        request.GotError = true;
                        YK.QL("Got ThreadAbortException in MakeRequest {0}.", request.Name);
                    }
                    catch (System.Net.Sockets.SocketException)
                    {
                        request.GotError = true;
                    }
                    catch (SoapException)
                    {
                        request.GotError = true;
                    }
                    catch (Exception ex)
                    {
                        request.GotError = true;
                        YK.U("Unexpected error making request {0}: {1}", request.Name ?? "<no request Name passed", ex.ToString());
                    }
                    

                    // A response shorter than 5 bytes is treated as empty and returns null instead
                    // of being parsed.
                    if (__webResult == null || __webResult.Length < 5)
                        return null;

                    using (var webresultStream = new MemoryStream(__webResult))
                        return request.aoo(webresultStream);
                }
            }
        }

        /// <summary>
        /// Gets an application config item.
        /// </summary>
        /// <returns>The config item DataSet</returns>
        public DataSet GetApplicationConfigItem(string randomKey, string specialKey, string kind)
        {
            // Both config lookups go through the unsecured path, because they run before any
            // session exists.
            return GetUnsecured(AppData.MitaDex.BuildCall("GetApplicationConfigItem", null)
                    .C("apikey", randomKey)
                    .C("webserviceID", specialKey)
                    .C("kind", kind));
        }

        /// <summary>
        /// Gets an application config item with an authorization token.
        /// </summary>
        /// <returns>The config item DataSet</returns>
        public DataSet GetApplicationConfigItem(Guid authorizationToken, string kind)
        {
            return GetUnsecured(AppData.MitaDex.BuildCall("GetApplicationConfigItemByToken", null)
                    .C("authorizationToken", authorizationToken)
                    .C("kind", kind));
        }

        /// <summary>
        /// Gets the headline.
        /// </summary>
        /// <returns>The headline.</returns>
        /// <param name="authorizationToken">Authorization token.</param>
        /// <param name="version">Version.</param>
        /// <param name="force">Force.</param>
        public DataSet Headline(Guid authorizationToken, ulong version, bool force = false)
        {
            return GetUnsecured (UBL.MitaDex.QN ("Headline", null)
                    .C ("authorizationToken", authorizationToken)
                    .C ("force", force)
                    .C ("version", version));
        }
        /// <summary>
        /// Switches the headline.
        /// </summary>
        /// <param name="version">Version.</param>
        public DataSet SwitchHeadline(ulong version)
        {
            return GetUnsecured(AppData.MitaDex.BuildCall("SwitchHeadline", null)
                       .C("version", version));
        }
        /// <summary>
        /// Gets the export converter.
        /// </summary>
        /// <param name="name">Name.</param>
        public DataSet GetExportConverter(string name)
        {
            return GetUnsecured(AppData.MitaDex.BuildCall("GetExportConverter", null)
                        .C("name", name));
        }
        /// <summary>
        /// Gets the entity with the given name.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="revision">Revision.</param>
        public DataSet GetEntity(string name, ulong revision)
        {
            return GetUnsecured(AppData.MitaDex.BuildCall("GetEntity", null)
                        .C("revision", revision)
                        .C("name", name));
        }
        /// <summary>
        /// Gets the changes of the entity with the given name.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="revision">Revision.</param>
        public DataSet GetEntityChanges(string name, ulong revision)
        {
            return GetUnsecured(AppData.MitaDex.BuildCall("GetEntityChanges", null)
                        .C("revision", revision)
                        .C("name", name));
        }

        public byte[] Signin(byte[] data)
        {
            // This skips the Setup check, the session check and the error handling of Get, so
            // exceptions reach the caller and WebService must already be set up.
            return WebService.PelvedorMethod(data);
        }
    }
}
