/*
 * Wraps a MobileWebService so callers can send a serialized PacketMessage and get back a DataSet.
 * Initialize must run first: it creates the service, sets its URL, turns off 100-Continue for that
 * endpoint and hooks a progress adapter, and the event accessors and request methods all forward
 * to that instance. Each public overload builds a named packet with PacketFactory.MitaDex and
 * sends it through the shared private GetDataSet. That method writes the packet to a memory stream
 * and posts the bytes. A transfer failure becomes a null result with request.GotError set; any
 * other reply is parsed through request.GetResultSet.
 */
namespace Pelvedor
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Net;
    using System.Net.Sockets;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Data;

    using System.IO;
    using Pelvedor.IxvoVo;

    internal sealed class IxvoVoWebServiceProxySharp : IxvoVoAuthenticationHandler
    {
        /// <summary>
        /// Null until Initialize runs; the request path checks for that, but the event accessors
        /// and GetByteBuffer use it directly, so they need Initialize to have run first.
        /// </summary>
        private MobileWebService mobileWebService = null;

        /// <summary>
        /// Subscriptions go straight to the service's OnProgress, the same event the progress
        /// adapter is attached to in Initialize.
        /// </summary>
        public event TransferProgressDelegate Progress
        {
            add
            {
                this.mobileWebService.OnProgress += value;
            }
            remove
            {
                this.mobileWebService.OnProgress -= value;
            }
        }

        public event ProgressCallback OnUpload
        {
            add
            {
                this.mobileWebService.OnUpload += value;
            }
            remove
            {
                this.mobileWebService.OnUpload -= value;
            }
        }

        public void Initialize(string url)
        {
            this.mobileWebService = new MobileWebService();
            this.mobileWebService.Url = url;

            // Clears Expect100Continue on the ServicePoint for this URL, so the request body is
            // sent without first waiting for an HTTP 100 response; other requests sharing that
            // ServicePoint get the same setting. Any failure here is only logged and does not stop
            // initialization.
            try
            {
                var uri = new Uri(this.mobileWebService.Url);
                var servicePoint = ServicePointManager.FindServicePoint(uri);
                if (servicePoint != null)
                {
                    if (servicePoint.Expect100Continue == true)
                    {
                        Logger.Info("Enabled unchunked data transfer: HttpWebRequest->100-Continue for '{0}'", this.mobileWebService.Url);
                        servicePoint.Expect100Continue = false;
                    }
                }
            }
            catch
            {
                Logger.Warning("Could not set send data unchunked");
            }

            // Calling Initialize again creates a new service and attaches the adapter to it;
            // handlers on the previous instance stay where they were.
            this.mobileWebService.OnProgress += GetTransportProgressAdapter;
        }

        /// <summary>
        /// Maps byte counts onto an overall percentage: 10 as a base, plus 30 when uploading, plus
        /// up to 30 scaled by received/contentLength, so downloads span 10–40 and uploads 40–70
        /// while received does not exceed contentLength. Example: uploading 500 of 1000 bytes gives
        /// progress 50 and overall 10 + 30 + 15 = 55. Integer division truncates both values.
        /// </summary>
        private void GetTransportProgressAdapter(int received, int contentLength, int speed, Boolean uploading)
        {
            int overallProgress = 10;
            int progress = 0;

            if (uploading)
            {
                overallProgress += 30;
            }

            // A zero or negative length skips the division and leaves progress at 0, which
            // suppresses the report below.
            if (contentLength > 0)
            {
                progress = 100 * received / contentLength;
                overallProgress += 30 * received / contentLength;
            }

            // Nothing is reported until at least 1% has arrived; for 5 of 1000 bytes, 100 * 5 /
            // 1000 is 0.
            if (progress > 0)
            {
                this.mobileWebService.ReportTransportProgress(overallProgress,
                    string.Format("{0}% of {1}KB total, {2}kb/s", progress, SizeFormatter.BytesToString(contentLength), speed));
            }
        }

        /// <summary>
        /// Requires a non-empty company_id in the packet data.
        /// </summary>
        internal DataSet GetDataSet(PacketMessage request)
        {
            return this.GetDataSet(request, false);
        }

        /// <summary>
        /// Same send path as GetDataSet, but with the company_id requirement lifted.
        /// </summary>
        internal DataSet PutDataSet(PacketMessage request)
        {
            bool putDataSet = true;
            return this.GetDataSet(request, putDataSet);
        }

        /// <summary>
        /// The flag only controls the company_id check; gets and puts are otherwise sent
        /// identically. Returns null when the service is not initialized, the id check fails, the
        /// call throws, or the reply is too short.
        /// </summary>
        private DataSet GetDataSet(PacketMessage request, bool putDataSet = false)
        {
            if (this.mobileWebService == null)
            {
                Logger.Critical("TransportService not initliazed!");
                return null;
            }

            Guid? companyId = StringHelper.ToGuid(StringHelper.GetValue(request.Data, "name", "company_id"));

            // A missing, unparsable or empty company_id aborts a get; puts may go without one.
            if (!putDataSet && (!companyId.HasValue || companyId == Guid.Empty))
            {
                Logger.Warning("No company id found in packet header data (element.Name == 'company_id').\n\nSerialization operation cancelled: {0}", request.Name);
                return null;
            }

            using (new OperationTimer(request.Name, false))
            {
                byte[] results = null;

                using (var datasetStream = new MemoryStream())
                {
                    // Serializing before the call means ContentLength below is the exact size of
                    // the body that is sent.
                    request.WriteTo(datasetStream);

                    datasetStream.Position = 0;
                    this.mobileWebService.ContentLength = (int)datasetStream.Length;

                    // Every caught exception marks request.GotError and leaves results null, so
                    // the method returns null below instead of throwing. The status checks are not
                    // exclusive, so one failure can log both a server error and a status message.
                    try
                    {
                        results = this.mobileWebService.PelvedorMethod(datasetStream.ToArray());
                    }
                    catch (WebException webException)
                    {
                        request.GotError = true;

                        var data = webException.Response as HttpWebResponse;
                        if (data != null)
                        {
                            if ((int)data.StatusCode >= 500)
                            {
                                Logger.Error("Transfer error because Pelvedor Servers encountered an error in processing this request.");
                            }
                        }

                        if (webException.Status == WebExceptionStatus.ProtocolError)
                        {
                            Logger.Warning("Connect failure (server down for maintenance?)");
                        }

                        if (webException.Status == WebExceptionStatus.Timeout)
                        {
                            Logger.Warning("Could not pair with server, the certificate is invalid.", request.Name);
                        }
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        request.GotError = true;
                        Logger.Critical("Transfer exception aborted for request: {0}", request.Name);
                    }
                    catch (SocketException)
                    {
                        request.GotError = true;
                    }
                    catch (SoapException)
                    {
                        request.GotError = true;
                    }
                    catch (Exception exception)
                    {
                        request.GotError = true;
                        Logger.Warning("Transfer operation error for request {0}:\n{1}", request.Name ?? "Unspecified", exception.ToString());
                    }

                    // Replies shorter than 5 bytes, including an empty array, are treated as no
                    // data and yield null rather than being parsed.
                    if (results == null || results.Length < 5)
                    {
                        return null;
                    }

                    // The same packet that was sent decides how its reply is parsed.
                    using (var resultStream = new MemoryStream(results))
                    {
                        return request.GetResultSet(resultStream);
                    }
                }
            }
        }

        /// <summary>
        /// Like every public overload here, this routes through PutDataSet, so no company_id check
        /// applies even when the packet carries one.
        /// </summary>
        public DataSet GetDataSet(string p1, string p2, string userName)
        {
            var packet = PacketFactory.MitaDex.CreateNew("DreamNetRequest", null)
                .Append("p1", p1)
                .Append("p2", p2)
                .Append("username", userName);

            return PutDataSet(packet);
        }

        public DataSet GetDataSet(Guid p1, string userName)
        {
            var packet = PacketFactory.MitaDex.CreateNew("DreamNetGetUserPermissionCodes", null)
                .Append("company_id", p1)
                .Append("username", userName);

            return PutDataSet(packet);
        }

        /// <summary>
        /// p3 is appended as 'bypass' before the location id; element order follows the Append
        /// calls.
        /// </summary>
        public DataSet GetDataSet(Guid p1, ulong p2, bool p3 = false)
        {
            var packet = PacketFactory.MitaDex.CreateNew("DreamNetLocationPath", null)
                .Append("company_id", p1)
                .Append("bypass", p3)
                .Append("location_id", p2);

            return PutDataSet(packet);
        }

        public DataSet GetDataSet(ulong p1)
        {
            var packet = PacketFactory.MitaDex.CreateNew("DreamShopGetPaymentTypesById", null)
                .Append("location_id", p1);

            return PutDataSet(packet);
        }

        public DataSet GetDataSet(string p1)
        {
            var packet = PacketFactory.MitaDex.CreateNew("DreamNetSearchProducts", null)
                .Append("filter", p1);

            return PutDataSet(packet);
        }

        public DataSet GetDataSet(string p1, ulong p2)
        {
            var packet = PacketFactory.MitaDex.CreateNew("DreamNetSearchPromotions", null)
                .Append("promotion_index", p2)
                .Append("filter", p1);

            return PutDataSet(packet);
        }

        public DataSet PutDataSet(string p1, ulong p2)
        {
            var packet = PacketFactory.MitaDex.CreateNew("DreamNetPutPromotions", null)
                .Append("promotion_index", p2)
                .Append("filter", p1);

            return PutDataSet(packet);
        }

        /// <summary>
        /// Sends raw bytes with no serialization, no ContentLength update and no exception
        /// handling, so errors from the service reach the caller.
        /// </summary>
        public byte[] GetByteBuffer(byte[] request)
        {
            return this.mobileWebService.PelvedorMethod(request);
        }
    }
}
