/*
 * Sends a described HTTP call and returns its outcome as an ExternalWebCallResult instead of
 * throwing. Q merges extra parameters into the URL query, sends the body with a chosen content
 * type, records the time of each phase and hands the response text back to the call. On a
 * transient network failure with retries left, it asks the user whether to retry and, if they
 * accept, queues a RetryWebCallJob that holds the call as JSON. The job later replays the call
 * through the blocking TXN.Q, and the retry count travels inside the serialized call.
 */
using Pelvedor.Services;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace A
{
    [JNN(typeof(TXN))]
    sealed class ExternalWebCallService : TXN
    {
        public ExternalWebCallService() { }    
        public async Task<ExternalWebCallResult> Q(DWL call)
        {
            YK.H(OJK.N(80475), OJK.N(572412));
            PEL.Q(OJK.N(120572), call);

            // Four timestamps: start, just before sending, after the response arrives, and after
            // the body is read. All begin at creation time, so if sending throws, the later slots
            // keep that value when the finally block logs them.
            DateTime[] DateTime_ = new DateTime[]
            {
                DateTime.UtcNow,
                DateTime.UtcNow,
                DateTime.UtcNow,
                DateTime.UtcNow
            };

            try
            {
                call.apu();

                call.W(1);

                var ub = new UriBuilder(call.Url);
                // Existing query parameters in the call's URL are kept, and the call's extra
                // name-value pairs are added on top; a key present in both ends up holding both
                // values.
                var HttpUtility_ParseQueryString = HttpUtility.ParseQueryString(ub.Query);
                var NameValueCollection_ = call.W();

                if (NameValueCollection_ != null)
                {
                    HttpUtility_ParseQueryString.Add(NameValueCollection_);
                }

                var String_Keys = HttpUtility_ParseQueryString.AllKeys;

                foreach (var String_Key in String_Keys)
                {
                    // Each value is stored back as a single entry, and the collection's ToString
                    // encodes it once when the query is rebuilt.
                    HttpUtility_ParseQueryString[String_Key] = HttpUtility_ParseQueryString[String_Key];
                }

                ub.Query = HttpUtility_ParseQueryString.ToString();

                var Uri_ = ub.Uri;

                string String_ = null;

                YK.QL(OJK.N(572445), Uri_);

                using (var HttpClient_ = HttpClientExtensions.WithHeaders(HttpClientExtensions.Create(), call.T))
                {
                    using (var HttpRequestMessage_ = new HttpRequestMessage(new HttpMethod(call.HttpMethod.ToString()), Uri_))
                    {
                        var String_ContentType = OJK.N(124955);
                        if (call.T.ContainsKey(OJK.N(13782)))
                        {
                            String_ContentType = call.T[OJK.N(13782)];
                        }

                        // A content body is always attached, and it is empty when the call has
                        // none.
                        HttpRequestMessage_.Content = new StringContent(call.Body ?? string.Empty, Encoding.UTF8, String_ContentType);

                        try
                        {
                            DateTime_[1] = DateTime.UtcNow;

                            var HttpResponseMessage_ = await HttpClient_.SendAsync(HttpRequestMessage_);
                            DateTime_[2] = DateTime.UtcNow;

                            using (HttpResponseMessage_)
                            {
                                String_ = await HttpResponseMessage_.Content.ReadAsStringAsync();

                                DateTime_[3] = DateTime.UtcNow;

                                // SendAsync does not throw for error status codes, so an error
                                // response still reaches this point and its text becomes the
                                // Result.
                                call.apv(String_);
                            }
                        }
                        finally
                        {
                            YK.H(
                                OJK.N(80475),
                                OJK.N(572472),
                                new object[]
                                {
                                    TZL.Q(DateTime_[0]),
                                    TZL.Q(DateTime_[0], DateTime_[1]),
                                    TZL.Q(DateTime_[1], DateTime_[2]),
                                    TZL.Q(DateTime_[2], DateTime_[3]),
                                    TZL.Q(DateTime_[3]),
                                    Uri_
                                });
                        }
                    }
                }

                return new ExternalWebCallResult(call)
                {
                    Cancelled = false,
                    Error = null,
                    Result = String_
                };
            }
            catch (Exception E)
            {
                // A retry is offered only when the call has retries left and the failure is
                // transient; every other failure comes back with Error set.
                if (call.RetriesOnFailure > 0)
                {
                    if (IsTransient(E))
                    {
                        var retryJob = new RetryWebCallJob(call);

                        // The alert is shown and the method returns at once with Cancelled set,
                        // without waiting for the user's choice; the job is queued only if button
                        // index 1 is picked.
                        Pelvedor.AppData.Services.IUIService.ShowAlertMessage(AK.J[OJK.N(351634)], AK.J[OJK.N(351698)], new string[] { AK.J[OJK.N(25048)], AK.J[OJK.N(352098)] }, (int buttonIndex) =>
                        {
                            if (buttonIndex == 1)
                            {
                                Pelvedor.IoC.ServiceLocator.Default.Resolve<OMN>().W(retryJob);
                            }
                        }, false);

                        return new ExternalWebCallResult(call)
                        {
                            Cancelled = true,
                            Result = null,
                            Error = null
                        };
                    }
                }

                return new ExternalWebCallResult(call)
                {
                    Cancelled = false,
                    Result = null,
                    Error = E
                };
            }
        }    
        /// <summary>
        /// An HttpRequestException is first passed through VTL.Q and the result is checked instead.
        /// Only a WebException whose status is one of the listed connection, timeout or unknown
        /// failures counts as transient.
        /// </summary>
        static bool IsTransient(Exception exception)
        {
            if (exception is HttpRequestException)
            {
                exception = VTL.Q(exception as HttpRequestException);
            }

            var WebException_ = exception as WebException;
            if (WebException_ == null)
            {
                return false;
            }
            switch (WebException_.Status)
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

        public Task<ExternalWebCallResult> N(DWL call)
        {
            PEL.Q(OJK.N(120572), call);

            return Q(call);
        }

        /// <summary>
        /// Maps a done/total fraction onto the range start to end before passing it to call.W.
        /// Example: start 10, end 90, done 1 and total 4 give 80 × 0.25 = 20, so the value passed
        /// is 30. A total of zero or less returns early, which avoids dividing by zero.
        /// </summary>
        void ReportProgress(DWL call, int start, int end, int done, int total)
        {
            if (total <= 0)
            {
                return;
            }
            var L = end - start;
            var M = (float)done / total;
            var O = L * M;
            call.W((int)(start + O));
        }

        /// <summary>
        /// Blocks the caller until Q finishes. Running Q through Task.Run keeps its awaits off the
        /// caller's synchronization context, which the blocking Result wait would otherwise hold.
        /// </summary>
        ExternalWebCallResult TXN.Q(DWL call)
        {
            var task = Task.Run(() => Q(call));
            return task.Result;
        }

        internal sealed class RetryWebCallJob : ZMN
        {
            string serialized;        

            internal RetryWebCallJob() { }

            internal RetryWebCallJob(DWL call) : this()
            {
                Name = string.Format(OJK.N(572365), call.Url);

                Serialize(call);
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
            /// If serialization fails, the error is only logged and Serialized stays null, so R
            /// later returns false without sending anything.
            /// </summary>
            void Serialize(DWL call)
            {
                try
                {
                    Serialized = JsonConvert.SerializeObject(call);
                }
                catch (Exception E)
                {
                    var YK_ = YK.U(OJK.N(572135), E);
                }
            }
            DWL Deserialize()
            {
                if (string.IsNullOrEmpty(Serialized))
                {
                    return null;
                }
                try
                {
                    return JsonConvert.DeserializeObject<DWL>(Serialized);
                }
                catch (Exception E)
                {
                    var YK_ = YK.U(OJK.N(572248), E);
                }

                return null;
            }           
            /// <summary>
            /// Returns false without sending when the device is offline, when the call can't be
            /// restored, or when no retries remain; otherwise it decrements the count, replays the
            /// call synchronously and returns true whatever the result. Example: a call with
            /// RetriesOnFailure 2 fails transiently and is queued with 2. Its replay runs with 1,
            /// fails, and is queued with 1. That replay runs with 0, and a third failure is
            /// returned as an error.
            /// </summary>
            internal override bool R()
            {
                if (!MAL.IsOnline)
                {
                    return false;
                }

                var DWL_ = Deserialize();

                if (DWL_ == null)
                {
                    return false;
                }

                if (DWL_.RetriesOnFailure <= 0)
                {
                    return false;
                }

                DWL_.RetriesOnFailure--;
                var ECR_ = Pelvedor.IoC.ServiceLocator.Default.Resolve<TXN>().Q(DWL_);
                return true;
            }                    
        }
    }
}
