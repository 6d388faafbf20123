/*
 * Sends named calls to a remote webservice through a MobileWebService client and returns each
 * reply as a DataSet. Start must run first: it creates the client, turns off Expect100Continue for
 * its service point and hooks transfer progress, and the Transfer and Progress events only forward
 * subscriptions to that client. Each public wrapper builds a WebCall with
 * AppData.MitaDex.BuildCall and AddParameter and hands it to Call or CallWithoutUser, which both
 * lead into CallInternal. CallInternal checks the user token, serializes the call, sends the
 * bytes, lets the call parse the reply, and logs one summary line per attempt.
 */
using Pelvedor.IxvoVo;
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Web.Services.Protocols;

namespace Pelvedor
{
    /// <summary>
    /// Service for MobileWebservice access.
    /// </summary>
    internal class PelvedorService : IPelvedorService
    {
        /// <summary>
        /// The webservice client that is used to make calls to the remote webservice.
        /// </summary>
        private MobileWebService client;

        /// <summary>
        /// Defines the event that is used to report the progress status of the webservice call.
        /// </summary>
        public event TransferProgressDelegate Transfer
        {
            // Subscriptions go straight to the current client, so Start must have run before
            // anything subscribes.
            add
            {
                client.Transfer += value;
            }
            remove
            {
                client.Transfer -= value;
            }
        }

        /// <summary>
        /// Provides a event that is fired every step pelvedorservice takes.
        /// </summary>
        public event ProgressCallback Progress
        {
            // Forwards the same way as Transfer; this is also the event HandleTransferProgress
            // fires through FireProgress.
            add
            {
                this.client.Progress += value;
            }
            remove
            {
                this.client.Progress -= value;
            }
        }

        /// <summary>
        /// Starts the webservice client and sets the correct opperations for handling all kinds of callbacks and progress on that call.
        /// </summary>
        public void Start(string url)
        {
            // Each Start makes a fresh client, so handlers attached earlier through Transfer or
            // Progress stay on the old client and no longer see calls.
            this.client = new MobileWebService();
            this.client.Url = url;

            try
            {
                // Turning off Expect100Continue makes requests send their body at once instead of
                // first waiting for a 100 Continue reply. new Uri throws on a malformed url, which
                // lands in the catch below.
                var servicePoint = ServicePointManager.FindServicePoint(new Uri(this.client.Url));

                if (servicePoint != null && servicePoint.Expect100Continue)
                {
                    Log.Debug("Disabling Expect100Continue for URL: {0}", this.client.Url);
                    servicePoint.Expect100Continue = false;
                }
            }
            catch
            {
                // Any failure here is only logged; Start still goes on to hook transfer progress.
                Log.Warning("Failed to check and set the Expect100Continue value");
            }

            // Hooked once the client exists; this is how raw transfer byte counts become progress
            // steps.
            client.Transfer += new TransferProgressDelegate(HandleTransferProgress);
        }

        /// <summary>
        /// Calculates the changes within the progressbar on every step that is taken.
        /// </summary>
        private void HandleTransferProgress(int current, int total, int bps, bool reading)
        {
            // Maps byte counts onto a 10 to 70 scale: writing covers 10 to 40 and reading covers
            // 40 to 70. Example: reading 500 of 1000 bytes gives remoteProgress 50 and
            // localProgress 10 + 30 + 15 = 55, while writing the same amount gives 25.
            int localProgress = 10;
            int remoteProgress = 0;
            if (reading)
                localProgress += 30;

            // With total 0 the division is skipped, remoteProgress stays 0 and nothing is fired.
            if (total > 0)
            {
                remoteProgress = (100 * current) / total;
                localProgress += (30 * current / total);
            }

            // Integer division means nothing is reported until current reaches one percent of
            // total; for example, 9 of 1000 bytes gives 0. The message shows the percentage and
            // the total size formatted by Util.BytesSize.
            if (remoteProgress > 0)
                client.FireProgress(localProgress, string.Format("{0:D}% van {1}", remoteProgress, Util.BytesSize(total), bps));
        }

        /// <summary>
        /// Requires a non-empty user token in the call; see the check in CallInternal.
        /// </summary>
        internal DataSet Call(WebCall call)
        {
            return CallInternal(call);
        }

        /// <summary>
        /// Lets a call go out with Guid.Empty as its user token, as the login and update wrappers
        /// below need, but a missing token still aborts it.
        /// </summary>
        internal DataSet CallWithoutUser(WebCall call)
        {
            return CallInternal(call, true);
        }

        private DataSet CallInternal(WebCall call, bool allowEmptyUser = false)
        {
            // These sizes stay 0 when the call is aborted early, and the finally block logs them
            // as they are.
            var receiveSize = 0L;
            var sendSize = 0L;
            var timestamp = DateTime.UtcNow;
            try
            {
                // A null client means Start has not run. The call is skipped and null is returned,
                // while finally still writes its log line.
                if (this.client == null)
                {
                    Log.Info("Mobile webservice offline.");
                    return null;
                }

                var token = MitaDex.Global.DBGuidNull(MitaDex.Global.FirstField(call.Data, "Info", "userToken"));
                // When no Guid comes back, both Call and CallWithoutUser abort; only Call also
                // rejects Guid.Empty.
                if (!token.HasValue || (!allowEmptyUser && (token == Guid.Empty || token == null)))
                {
                    Log.Warning("{0} aborted. No usertoken.", call.Name);
                    return null;
                }

                var result = default(byte[]);
                using (new PerformanceTimer(call.Name))
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        // The call serializes itself into the stream. Its length is given to the
                        // client as ExpectedWrite and counted as the sent size.
                        call.WriteTo(ms);

                        ms.Position = 0;
                        this.client.ExpectedWrite = (int)ms.Length;
                        this.client.Name = call.Name;

                        sendSize = ms.Length;
                        try
                        {
                            // Every catch below marks the call as failed. Web, HTTP, thread-abort
                            // and general errors are logged and fall through with result still
                            // null, which ends in the null return below. Socket and SOAP errors
                            // return null at once, with nothing logged beyond the summary line.
                            result = client.PelvedorMethod(ms.ToArray());
                        }
                        catch (WebException webEx)
                        {
                            call.GotError = true;
                            if ((webEx.Response as HttpWebResponse)?.StatusCode >= HttpStatusCode.InternalServerError)
                                Log.Error("Server error");

                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                                Log.Warning("Service not found");

                            if (webEx.Status == WebExceptionStatus.Timeout)
                                Log.Warning("Service timed out({0})", call.Name);
                        }
                        catch (HttpRequestException httpEx)
                        {
                            call.GotError = true;
                            if (httpEx.GetStatusCode() >= 500)
                                Log.Error("Server error");
                        }
                        catch (ThreadAbortException)
                        {
                            call.GotError = true;
                            Log.Info("{0} aborted", call.Name);
                        }
                        catch (SocketException)
                        {
                            call.GotError = true;
                            return null; //offline gracefully
                        }
                        catch (SoapException)
                        {
                            call.GotError = true;
                            return null; //offline gracefully
                        }
                        catch (Exception ex)
                        {
                            call.GotError = true;
                            Log.Warning("{0} errored: {1}", call.Name ?? "unnamed", ex.ToString());
                        }

                        // A reply shorter than 5 bytes counts as empty and gives null without
                        // setting GotError, so the summary line still reads [OK].
                        if (result == null || result.Length < 5)
                        {
                            return null;
                        }

                        receiveSize = result.Length;

                        using (var stream = new System.IO.MemoryStream(result))
                        {
                            // The call parses its own reply into the DataSet. Exceptions from
                            // ProcessReply or WriteTo are not caught here; they reach the caller
                            // after the finally block has logged.
                            return call.ProcessReply(stream);
                        }
                    }
                }
            }
            finally
            {
                // The placeholders are out of argument order: name, duration and status are {2},
                // {3} and {4}, while the sent and received sizes are {0} and {1}.
                Log.InfoWithCategory("Data", "Mobile:{2}[{3}]{4} sent:{0} recv: {1}",
                    Util.BytesSize(sendSize),
                    Util.BytesSize(receiveSize),
                    call.Name,
                    SharedUtil.DurationSince(timestamp),
                    call.GotError ? "[ERROR]" : "[OK]");
            }
        }

        /// <summary>
        /// Goes through CallWithoutUser so that it can run before a user token exists; the remote
        /// call is named Login2.
        /// </summary>
        public DataSet Login(string loginToken, string loginId, string deviceCode)
        {
            return CallWithoutUser(AppData.MitaDex.BuildCall("Login2")
            .AddParameter("loginToken", loginToken)
            .AddParameter("loginId", loginId)
            .AddParameter("deviceCode", deviceCode));
        }

        /// <summary>
        /// Logs in with a known user id and device code instead of a login token and id.
        /// </summary>
        public DataSet Login(Guid userId, string deviceCode)
        {
            return CallWithoutUser(AppData.MitaDex.BuildCall("LoginWithUser")
            .AddParameter("userId", userId)
            .AddParameter("deviceCode", deviceCode));
        }

        /// <summary>
        /// Sends the user id, the getAllApps flag (false by default) and the modified stamp as
        /// parameters.
        /// </summary>
        public DataSet GetApplications(Guid userId, ulong modified, bool getAllApps = false)
        {
            return CallWithoutUser(AppData.MitaDex.BuildCall("GetApplications")
            .AddParameter("userId", userId)
            .AddParameter("getAllApps", getAllApps)
            .AddParameter("modified", modified));
        }

        /// <summary>
        /// The remote call name is GetDesignerModel, which differs from this method's name.
        /// </summary>
        public DataSet GetDesignerInfo(ulong modified)
        {
            return CallWithoutUser(AppData.MitaDex.BuildCall("GetDesignerModel").AddParameter("modified", modified));
        }

        /// <summary>
        /// The drawing number goes out under the parameter name applicationDrawingNumber.
        /// </summary>
        public DataSet GetModifieds(string drawingNumber)
        {
            return CallWithoutUser(AppData.MitaDex.BuildCall("GetModifieds").AddParameter("applicationDrawingNumber", drawingNumber));
        }

        /// <summary>
        /// Wrapper to call the 'getapplicationcontentupdates' webservice.
        /// </summary>
        public DataSet GetApplicationContentUpdates(string drawingNo, ulong modified)
        {
            // The modified value goes out under the parameter name timestamp.
            return CallWithoutUser(AppData.MitaDex.BuildCall("GetApplicationContentUpdates")
            .AddParameter("timestamp", modified)
            .AddParameter("applicationDrawingNumber", drawingNo));
        }

        /// <summary>
        /// Wrapper to call the 'getapplicationstructureupdates' webservice.
        /// </summary>
        public DataSet GetApplicationStructureUpdates(string drawingNo, ulong modified)
        {
            // Same parameters as GetApplicationContentUpdates; only the call name differs.
            return CallWithoutUser(AppData.MitaDex.BuildCall("GetApplicationStructureUpdates")
            .AddParameter("timestamp", modified)
            .AddParameter("applicationDrawingNumber", drawingNo));
        }

        /// <summary>
        /// Wrapper to call the 'RequestApplicationUserAccountDeletion' webservice.
        /// </summary>
        public DataSet RequestApplicationUserAccountDeletion(Guid applicationUserAccountId)
        {
            // The only wrapper here that uses Call, so it is aborted when the user token is
            // Guid.Empty.
            return Call(AppData.MitaDex.BuildCall("RequestApplicationUserAccountDeletion")
                .AddParameter("applicationUserAccountId", applicationUserAccountId));
        }

        #region Raw webservicemethod
        /// <summary>
        /// The raw call to the pelvedor webservice.
        /// Is used by other methods in Webservice to create 'friendlier' calls to the webservice.
        /// </summary>
        /// <param name="dataIn">The passed data representing the method to call and the parameters in a proprietary format.</param>
        /// <returns>The result from the webservice represented as proprietary binary data.</returns>
        public Byte[] PelvedorMethod(Byte[] dataIn)
        {
            // Goes directly to the client and skips CallInternal: no token check, no error
            // handling and no logging. Start must have run first.
            return this.client.PelvedorMethod(dataIn);
        }
        #endregion

    }
}
