/*
 * Sends serialized WZT requests as byte arrays to a web service and parses each reply into a
 * DataSet. J(url) must run first: it creates the service object, sets its URL, turns off
 * Expect100Continue for that endpoint and hooks transfer progress. Send checks an id field,
 * serializes and posts the request, and turns any failure into GotError on the request and a null
 * result. The named helpers each build one request with MRT.MitaDex.UT and send it through X.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Web.Services.Protocols;
using MitaDex;

namespace A
{
    internal sealed class RLJ : XLJ
    {
        /// <summary>
        /// Null until J runs; each J call makes a new instance, so handlers added through the
        /// events before that stay on the previous instance.
        /// </summary>
        private Pelvedor.IxvoVo.MobileWebService webService;

        public RLJ()
        {

        }

        /// <summary>
        /// Both events forward straight to webService, so subscribing before J throws
        /// NullReferenceException.
        /// </summary>
        public event TransferProgressDelegate HttpTransferProgress
        {
            add
            {
                this.webService.TransferProgress += value;
            }
            remove
            {
                this.webService.TransferProgress -= value;
            }
        }

        public event Pelvedor.ProgressCallback ProgressChanged
        {
            add
            {
                this.webService.ProgressHandler += value;
            }
            remove
            {
                this.webService.ProgressHandler -= value;
            }
        }

        public void J(string url)
        {
            this.webService = new Pelvedor.IxvoVo.MobileWebService();
            this.webService.Url = url;
            try
            {
                // Failures here, including an invalid URL, are only logged; the URL stays set and
                // J still hooks progress.
                ServicePoint servicePoint = ServicePointManager.FindServicePoint(new System.Uri(this.webService.Url));
                if (servicePoint != null)
                {

                    if (servicePoint.Expect100Continue)
                    {
                        PET pet = PET.GJ(BWU.J(220001), new object[]
                        {
                            this.webService.Url
                        });
                        // This setting applies to the whole service point, so it affects every
                        // request to that endpoint in the process; it is logged only when it was
                        // on.
                        servicePoint.Expect100Continue = false;
                    }
                }
            }
            catch
            {
                PET pet2 = PET.O(BWU.J(220082), new object[0]);
            }
            this.webService.TransferProgress += OnTransferProgress;
        }

        /// <summary>
        /// Maps byte counts to an overall progress value: downloads span 10 to 40 and uploads 40 to
        /// 70. Example: an upload of 50 of 200 bytes gives num2 = 25 and num = 10 + 30 + 30*50/200
        /// = 47 with integer division. Nothing is reported while total is 0 or num2 is below 1.
        /// </summary>
        private void OnTransferProgress(int transferred, int total, int speed, bool isUpload)
        {
            int num = 10;
            int num2 = 0;
            if (isUpload)
            {
                num += 30;
            }

            if (total > 0)
            {
                num2 = 100 * transferred / total;
                num += 30 * transferred / total;
            }
            if (num2 > 0)
            {
                this.webService.ReportProgress(num, string.Format(BWU.J(220185), num2, QAJ.D((long)total), speed));
            }
        }

        internal DataSet Q(WZT request)
        {
            return Send(request, false);
        }

        internal DataSet X(WZT request)
        {
            return Send(request, true);
        }

        /// <summary>
        /// Q sends with allowEmptyId false and X with true; both return null rather than throwing
        /// when the service is unset, the id is rejected or the call fails.
        /// </summary>
        private DataSet Send(WZT request, bool allowEmptyId = false)
        {
            if (this.webService == null)
            {
                PET pET = PET.TJ(BWU.J(220214), new object[0]);
                return null;
            }
            // The id is the first of two named fields in request.Data, converted to a nullable
            // Guid.
            Guid? guid = Global.DBGuidNull(Global.FirstField(request.Data, BWU.J(107313), BWU.J(220267)));
            // A missing id always rejects the request; Guid.Empty is rejected only when
            // allowEmptyId is false.
            if (!guid.HasValue || (!allowEmptyId && (!guid.HasValue || guid.GetValueOrDefault() == Guid.Empty)))
            {
                PET pET2 = PET.O(BWU.J(220286), new object[]
                {
                    request.Name
                });
                return null;
            }
            using (MET mET = new MET(request.Name, false))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    request.H(memoryStream);
                    memoryStream.Position = 0L;
                    // The service is given the payload length before the call.
                    this.webService.ByteArrayLength = (int)memoryStream.Length;
                    byte[] array = null;
                    // Each catch below sets request.GotError and leaves array null, so Send
                    // returns null. A ThreadAbortException is still re-raised by the runtime at
                    // the end of its catch block.
                    try
                    {
                        array = this.webService.PelvedorMethod(memoryStream.ToArray());
                    }
                    catch (WebException ex)
                    {
                        request.GotError = true;
                        HttpWebResponse httpWebResponse = ex.Response as HttpWebResponse;
                        if (httpWebResponse != null)
                        {

                            // Status codes of 500 and above get their own log entry.
                            if ((int)httpWebResponse.StatusCode >= 500)
                            {
                                PET pET3 = PET.V(BWU.J(220339), new object[0]);
                            }
                        }
                        if (ex.Status == WebExceptionStatus.ProtocolError)
                        {
                            PET pET4 = PET.O(BWU.J(220364), new object[0]);
                        }
                        if (ex.Status == WebExceptionStatus.Timeout)
                        {
                            PET pET5 = PET.O(BWU.J(220399), new object[]
                            {
                                request.Name
                            });
                        }
                    }
                    catch (HttpRequestException ex2)
                    {
                        request.GotError = true;
                        // NSJ.ajs derives a number from the exception, which is checked against
                        // 500 like the WebException status above.
                        int num = NSJ.ajs(ex2);
                        if (num >= 500)
                        {
                            PET pET6 = PET.V(BWU.J(220339), new object[0]);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        request.GotError = true;
                        PET pET7 = PET.TJ(BWU.J(220444), new object[]
                        {
                            request.Name
                        });
                    }
                    catch (SocketException)
                    {
                        request.GotError = true;
                    }
                    catch (SoapException)
                    {
                        request.GotError = true;
                    }
                    catch (Exception ex6)
                    {
                        request.GotError = true;
                        PET pET8 = PET.O(BWU.J(220467), new object[]
                        {
                            request.Name ?? BWU.J(220500),
                            ex6.ToString()
                        });
                    }
                    // A reply shorter than five bytes is handled like a failure and yields null.
                    if (array == null || array.Length < 5)
                    {
                        return null;
                    }
                    DataSet result;
                    using (MemoryStream memoryStream2 = new MemoryStream(array))
                    {
                        // request.apm parses the reply; an exception it throws is not caught here.
                        result = request.apm(memoryStream2);
                    }
                    return result;
                }
            }
        }

        public DataSet T(string first, string second, string third)
        {
            // Each helper here builds a request with UT, adds values with H and sends it through
            // X, which accepts a Guid.Empty id but still rejects a missing one.
            return X(MRT.MitaDex.UT(BWU.J(220515), null).H(BWU.J(220528), first).H(BWU.J(220549), second).H(BWU.J(220564), third));
        }

        public DataSet T(Guid id, string value)
        {
            return X(MRT.MitaDex.UT(BWU.J(220585), null).H(BWU.J(220612), id).H(BWU.J(220564), value));
        }

        public DataSet U(Guid id, ulong number, bool flag = false)
        {
            return X(MRT.MitaDex.UT(BWU.J(220625), null).H(BWU.J(220612), id).H(BWU.J(220656), flag).H(BWU.J(220677), number));
        }

        public DataSet C(ulong number)
        {
            return X(MRT.MitaDex.UT(BWU.J(220694), null).H(BWU.J(220677), number));
        }

        public DataSet D(string value)
        {
            return X(MRT.MitaDex.UT(BWU.J(220727), null).H(BWU.J(220752), value));
        }

        public DataSet Z(string value, ulong number)
        {
            return X(MRT.MitaDex.UT(BWU.J(220801), null).H(BWU.J(152962), number).H(BWU.J(220752), value));
        }

        public DataSet W(string value, ulong number)
        {
            return X(MRT.MitaDex.UT(BWU.J(220858), null).H(BWU.J(152962), number).H(BWU.J(220752), value));
        }

        /// <summary>
        /// Passes raw bytes straight to the service with no id check or exception handling, so
        /// failures reach the caller; J must have run first.
        /// </summary>
        public byte[] Q(byte[] data)
        {
            return this.webService.PelvedorMethod(data);
        }
    }
}
