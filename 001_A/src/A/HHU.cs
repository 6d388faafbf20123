/*
 * Wraps a MobileWebService client and sends TGI requests through it. U must run first: it creates
 * the service, sets its X to the URL, turns off Expect100Continue for that endpoint and hooks
 * OnTransferProgress to the service's Y event. The builder methods each make a TGI and pass it to
 * O, which shares Execute with T. Execute serializes the request, sends the bytes through
 * PelvedorMethod and turns the reply into a DataSet through request.apg. On any failure it returns
 * null and sets request.GotError.
 */
using JQU = Pelvedor.Util;
using Pelvedor;
using Pelvedor.IxvoVo;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Web.Services.Protocols;
namespace A
{
    internal sealed class HHU : XHU
    {
        /// <summary>
        /// Null until U runs. Execute checks for that, but the events and T(byte[]) do not.
        /// </summary>
        private MobileWebService _webService;
        /// <summary>
        /// Handlers go onto the service's Y event, the same event U hooks OnTransferProgress to.
        /// Subscribing before U throws because _webService is still null.
        /// </summary>
        public event TransferProgressDelegate Z
        {
            add
            {
                this._webService.Y += value;
            }
            remove
            {
                this._webService.Y -= value;
            }
        }

        /// <summary>
        /// Forwards to the service's Z event and has the same need for U to have run first.
        /// </summary>
        public event ProgressCallback Y
        {
            add
            {
                this._webService.Z += value;
            }
            remove
            {
                this._webService.Z -= value;
            }
        }
        public HHU()
        {
        }

        /// <summary>
        /// Each call replaces the service, so handlers added earlier through Z or Y stay on the old
        /// instance.
        /// </summary>
        public void U(string url)
        {
            this._webService = new MobileWebService();
            this._webService.X = url;
            try
            {
                Uri uri = new Uri(this._webService.X);
                ServicePoint servicePoint = ServicePointManager.FindServicePoint(uri);
                // Only a ServicePoint that still expects 100-Continue is changed. The catch takes
                // a malformed URL, so the progress hook below is still attached.
                if (servicePoint != null && servicePoint.Expect100Continue)
                {
                    ZWI.NU(WEB.U(219532), new object[] { this._webService.X });
                    servicePoint.Expect100Continue = false;
                }
            }
            catch
            {
                ZWI.C(WEB.U(219613), new object[0]);
            }
            this._webService.Y += OnTransferProgress;
        }

        private void OnTransferProgress(int current, int total, int extra, bool flag)
        {
            // Progress starts at 10, adds 30 when flag is set and up to 30 more by the share done.
            // With current 50, total 200 and flag set, percent is 25 and progress is 10+30+7 = 47
            // under integer division.
            int progress = 10;
            int percent = 0;
            if (flag)
            {
                progress += 30;
            }
            if (total > 0)
            {
                percent = 100 * current / total;
                progress += 30 * current / total;
            }
            // Nothing is reported while total is zero or less or the integer percent is still 0,
            // as with 1 of 200.
            if (percent > 0)
            {
                this._webService.X(progress, string.Format(WEB.U(219716), new object[]
		{
			percent,
			JQU.V((long)total),
			extra
		}));
            }
        }

        internal DataSet T(TGI request)
        {
            return Execute(request, false);
        }

        internal DataSet O(TGI request)
        {
            return Execute(request, true);
        }
        
        /// <summary>
        /// T passes false, so an empty Guid is rejected. O and every builder below pass true, so
        /// only a missing id is rejected.
        /// </summary>
        private DataSet Execute(TGI request, bool allowEmptyId = false)
        {
            if (this._webService == null)
            {
                ZWI.IU(WEB.U(219745), new object[0]);
                return null;
            }
            Guid? guid = ZRI.amt(ZRI.Y(request.Data, WEB.U(107034), WEB.U(219798)));
            if (guid == null || (!allowEmptyId && guid == Guid.Empty))
            {
                ZWI.C(WEB.U(219817), new object[] { request.Name });
                return null;
            }
            using (MWI mwi = new MWI(request.Name, false))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Serializes the request, records its byte length in the service's T and sends
                    // the whole buffer.
                    request.Z(memoryStream);
                    memoryStream.Position = 0L;
                    this._webService.T = (int)memoryStream.Length;
                    byte[] responseBytes = null;
                    // Each catch sets GotError and leaves responseBytes null, so a failed call
                    // returns null instead of throwing.
                    try
                    {
                        responseBytes = this._webService.PelvedorMethod(memoryStream.ToArray());
                    }
                    catch (WebException ex)
                    {
                        request.GotError = true;
                        HttpWebResponse httpWebResponse = ex.Response as HttpWebResponse;
                        if (httpWebResponse != null && (int)httpWebResponse.StatusCode >= 500)
                        {
                            ZWI.H(WEB.U(219870), new object[0]);
                        }
                        if (ex.Status == WebExceptionStatus.ProtocolError)
                        {
                            ZWI.C(WEB.U(219895), new object[0]);
                        }
                        if (ex.Status == WebExceptionStatus.Timeout)
                        {
                            ZWI.C(WEB.U(219930), new object[] { request.Name });
                        }
                    }
                    catch (HttpRequestException ex2)
                    {
                        request.GotError = true;
                        int statusCode = AXU.ajm(ex2);
                        if (statusCode >= 500)
                        {
                            ZWI.H(WEB.U(219870), new object[0]);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        request.GotError = true;
                        ZWI.IU(WEB.U(219975), new object[] { request.Name });
                    }
                    catch (SocketException)
                    {
                        request.GotError = true;
                    }
                    catch (SoapException)
                    {
                        request.GotError = true;
                    }
                    catch (Exception e)
                    {
                        request.GotError = true;
                        ZWI.C(WEB.U(219998), new object[]
				{
					request.Name ?? WEB.U(220031),
					e.ToString()
				});
                    }
                    // A reply shorter than 5 bytes, such as 4, counts as no result and yields
                    // null.
                    if (responseBytes != null && responseBytes.Length >= 5)
                    {
                        using (MemoryStream memoryStream2 = new MemoryStream(responseBytes))
                        {
                            return request.apg(memoryStream2);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each builder starts a request with AJI.MitaDex.BI, adds named values through chained Z
        /// calls and sends it through O.
        /// </summary>
        public DataSet I(string first, string second, string third)
        {
            return O(AJI.MitaDex.BI(WEB.U(220046), null).Z(WEB.U(220059), first).Z(WEB.U(220080), second).Z(WEB.U(220095), third));
        }

        public DataSet I(Guid id, string value)
        {
            return O(AJI.MitaDex.BI(WEB.U(220116), null).Z(WEB.U(220143), id).Z(WEB.U(220095), value));
        }

        public DataSet R(Guid id, ulong number, bool flag = false)
        {
            return O(AJI.MitaDex.BI(WEB.U(220156), null).Z(WEB.U(220143), id).Z(WEB.U(220187), flag).Z(WEB.U(220208), number));
        }

        public DataSet Q(ulong number)
        {
            return O(AJI.MitaDex.BI(WEB.U(220225), null).Z(WEB.U(220208), number));
        }

        public DataSet V(string text)
        {
            return O(AJI.MitaDex.BI(WEB.U(220258), null).Z(WEB.U(220283), text));
        }

        public DataSet D(string text, ulong number)
        {
            return O(AJI.MitaDex.BI(WEB.U(220332), null).Z(WEB.U(152683), number).Z(WEB.U(220283), text));
        }

        /// <summary>
        /// Differs from D only in the name passed to BI. Both add number, then text, under the same
        /// keys.
        /// </summary>
        public DataSet G(string text, ulong number)
        {
            return O(AJI.MitaDex.BI(WEB.U(220389), null).Z(WEB.U(152683), number).Z(WEB.U(220283), text));
        }

        /// <summary>
        /// Sends raw bytes with no serialization, error handling or null check, so exceptions reach
        /// the caller.
        /// </summary>
        public byte[] T(byte[] data)
        {
            return this._webService.PelvedorMethod(data);
        }
    }
}
