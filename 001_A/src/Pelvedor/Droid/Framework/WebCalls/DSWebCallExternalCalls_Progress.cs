/*
 * Runs one external HTTP call synchronously. It merges the URL's own query with the arguments'
 * parameters and re-encodes them, then moves Content-Type, Accept and User-Agent out of the header
 * collection onto the request's properties. For methods other than GET and HEAD it writes the
 * body, then reads the response as text and hands it to the arguments. Progress goes through the
 * arguments in two bands, 1–50 while uploading and 50–100 while downloading, via DataCountStream
 * events mapped by AdjustPercentage. On a retryable WebException with retries left, the user is
 * asked whether to queue a WebExternalPayLoad, whose IsPending later rebuilds the arguments and
 * calls the resolved provider again.
 */
using System;
using Pelvedor.BizLogic.Base;
using Pelvedor.BizLogic.Entities;
using Pelvedor.Framework.Messages;
using Pelvedor.Framework.Messages.Alert;
using Pelvedor.Presentation;
using Pelvedor.Services;
using Pelvedor.StaticResources;
using System.Net;
using System.Threading.Tasks;
using System.Text;
using System.IO;
using Pelvedor.Droid.Framework.WebCalls;
using System.Threading;
using Newtonsoft.Json;
using Pelvedor.Framework.Tools;
using System.Web;
using System.Collections.Specialized;
using System.Linq;
using MSApp = Pelvedor.StaticResources.Strings.MessagesScreen.ApplicationMessages;
using MSA = Pelvedor.StaticResources.Strings.MessagesScreen.Alerts;



namespace Pelvedor.Droid.Framework.WebCalls
{
    [DataProviderImplementation(typeof(IDataProviderExternalCallModel))]
    internal sealed class DSWebCallExternalCalls_Progress : IDataProviderExternalCallModel
    {

        public DSWebCallExternalCalls_Progress() { }

        /// <summary>
        /// <para>Synchronous call that executes the external web call described by the arguments.</para>
        /// <para>The response is handed to the arguments for processing and returned in the result.</para>
        /// </summary>
        public ExternalWebCallResult Call(ExternalWebCallArguments arguments)
        {
            Log.MethodEntered(Messages.DataProviderExternalCallModel, arguments);
            try
            {
                // Activation comes before any progress is reported, and progress starts at 1 so
                // the upload band below begins where this leaves off.
                arguments.Activate();
                arguments.SetPercentage(1);

                string uri = arguments.Url;
                var urib = new UriBuilder(uri);
                // ParseQueryString decodes the existing query, so the loop below re-encodes every
                // pair the same way; for example "?a=x%20y" becomes key a with value "x y" and is
                // written back as "a=x+y".
                var queryParts = HttpUtility.ParseQueryString(urib.Query);

                // append parameter
                NameValueCollection queryString = arguments.GetParameters();
                if (queryString != null)
                {
                    // Adding a whole collection appends values, so a key present both in the URL
                    // and in the parameters keeps both values rather than one replacing the other.
                    queryParts.Add(queryString);
                }

                // encode the values
                var encodedQuery = new StringBuilder();
                foreach (var item in queryParts.AllKeys)
                {
                    // Each value is encoded once here and keeps its own pair, so a key given more
                    // than once is sent with each of its values.
                    foreach (var value in queryParts.GetValues(item) ?? new[] { string.Empty })
                    {
                        if (encodedQuery.Length > 0)
                        {
                            encodedQuery.Append('&');
                        }
                        // A null key comes from a query segment with no '=', such as "?flag"; it
                        // is written back as the bare encoded value, keeping the shape "flag".
                        if (item != null)
                        {
                            encodedQuery.Append(HttpUtility.UrlEncode(item)).Append('=');
                        }
                        encodedQuery.Append(HttpUtility.UrlEncode(value));
                    }
                }

                // The rebuilt string replaces the whole query; if no pairs were collected, the URL
                // is left with an empty query.
                urib.Query = encodedQuery.ToString();

                Uri wUri = urib.Uri;

                var request = (HttpWebRequest)System.Net.WebRequest.Create(wUri);
                // The verb is the string form of HttpMethod, and the GET/HEAD check below compares
                // against that string.
                request.Method = arguments.HttpMethod.ToString();

                // Set up the headers
                var headers = arguments.GetHeaders();

                // With no header collection, ContentType, Accept and UserAgent keep the request's
                // own defaults instead of the JSON and user-agent defaults chosen below.
                if (headers != null)
                {
                    // Setup the ContentType and the Accept headers separately,
                    // because .NET made them properties rather than normal headers.

                    // ContentType
                    string contentType = WebHeaderProcessingConstants.apllicationJSON;
                    // Only the presence check ignores case; the lookup and the removal that follow
                    // use the collection's own key comparison.
                    if (headers.AllKeys.Contains(WebHeaderProcessingConstants.contentType, StringComparer.OrdinalIgnoreCase))
                    {
                        contentType = headers[WebHeaderProcessingConstants.contentType];
                        // removing this to avoid setting in the HttpProtocol SetHeaders method
                        headers.Remove(WebHeaderProcessingConstants.contentType);
                    }

                    // Accept
                    string accept = WebHeaderProcessingConstants.apllicationJSON;
                    if (headers.AllKeys.Contains(WebHeaderProcessingConstants.accept, StringComparer.OrdinalIgnoreCase))
                    {
                        accept = headers[WebHeaderProcessingConstants.accept];
                        // removing this to avoid setting in the HttpProtocol SetHeaders method
                        headers.Remove(WebHeaderProcessingConstants.accept);
                    }

                    // UserAgent
                    string userAgent = WebHeaderProcessingConstants.UserAgentDefaultValue;
                    if (headers.AllKeys.Contains(WebHeaderProcessingConstants.UserAgent, StringComparer.OrdinalIgnoreCase))
                    {
                        userAgent = headers[WebHeaderProcessingConstants.UserAgent];
                        // removing this to avoid setting in the HttpProtocol SetHeaders method
                        headers.Remove(WebHeaderProcessingConstants.UserAgent);
                    }


                    // The collection is assigned before ContentType, Accept and UserAgent because
                    // those properties are stored in the request's header collection, and
                    // replacing that collection afterwards would discard them.
                    request.Headers = headers;
                    request.ContentType = contentType;
                    request.Accept = accept;
                    request.UserAgent = userAgent;
                }

                // write the request body
                bool bodyAllowed = !string.Equals(request.Method, "GET", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(request.Method, "HEAD", StringComparison.OrdinalIgnoreCase);
                // For GET and HEAD no request stream is opened, because GetRequestStream rejects
                // those verbs; a using over null is allowed and disposes nothing.
                using (var requestBodyStream = bodyAllowed ? request.GetRequestStream() : null)
                {
                    // This if governs only the inner using block; the response is fetched after it
                    // for every method, with or without a body.
                    if (requestBodyStream != null)
                    using (var requestBodySize = new DataCountStream(requestBodyStream, null))
                    {
                        // Upload progress fills 1 to 50: with 300 of 1200 bytes written, 1 + 49 ×
                        // 0.25 = 13.25, set as 13.
                        requestBodySize.TransferProgress += (read, total, count, finished) => { AdjustPercentage(arguments, 1, 50, read, total); };
                        byte[] buffer = UTF8Encoding.UTF8.GetBytes(arguments.Body ?? string.Empty);
                        // The expected size is the UTF-8 byte count, which differs from the string
                        // length whenever the body has non-ASCII characters.
                        requestBodySize.ExpectedWrite = buffer.Length;
                        requestBodySize.Write(buffer, 0, buffer.Length);
                        // The body stream is closed here, before GetResponse is called below.
                        requestBodySize.Close();
                    }

                    // get the response
                    var response = request.GetResponse();
                    using (var responseBodyStream = response.GetResponseStream())
                    using (var responseBodySize = new DataCountStream(responseBodyStream, null))
                    {
                        // Download progress fills 50 to 100: with 1000 of 2000 bytes read, 50 + 50
                        // × 0.5 = 75.
                        responseBodySize.TransferProgress += (read, total, count, finished) => { AdjustPercentage(arguments, 50, 100, read, total); };
                        // The total is the response's content length, so it is only meaningful
                        // when the server reports a size; the progress mapping skips updates when
                        // the total is not positive.
                        responseBodySize.ExpectedRead = ConvertHelper.ConvertLongToInt(response.ContentLength);
                        // The whole response body is read into a single string, decoded with the
                        // reader's default UTF-8 encoding.
                        var sr = new StreamReader(responseBodySize);
                        string result = sr.ReadToEnd();
                        responseBodySize.Close();
                        // process the response
                        arguments.ProcessResult(result);

                        return new ExternalWebCallResult(arguments)
                        {
                            Cancelled = false,
                            Error = null,
                            Result = result
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // retry transient network errors while retries remain
                if (arguments.RetriesOnFailure > 0 && ShouldRetryOnError(ex))
                {
                    // The payload serializes the arguments now, with RetriesOnFailure not yet
                    // reduced; IsPending reduces it when the queued item runs.
                    var retryWebDataProviderPayload = new WebExternalPayLoad(arguments) {  };

                    // The button callback queues the payload only for index 1, the Retry label in
                    // the array; index 0, Cancel, drops the request.
                    ApplicationHost.Instance.ShowAlert(
                        Localization.Strings[MSA.RetryRequestTitleKey],
                        Localization.Strings[MSA.RetryRequestBodyKey],
                        new string[] { Localization.Strings[MSA.CancelKey], Localization.Strings[MSA.RetryKey] },
                        button =>
                        {
                            if (button == 1)
                            {
                                Presentation.Presentation.ResolveInstanceCore.Resolve<ISyncQueue>().QueueItem(retryWebDataProviderPayload);
                            }
                        },
                        false);

                    // Return a cancelled call; the user decides whether it is queued for a retry
                    return new ExternalWebCallResult(arguments)
                    {
                        Cancelled = true,
                        Result = null,
                        Error = null,

                    };
                }
                else
                {
                    // This branch covers any failure that is not retryable, and any failure once
                    // RetriesOnFailure is zero or less; the exception comes back in Error with
                    // Cancelled false.
                    return new ExternalWebCallResult(arguments)
                    {
                        Cancelled = false,
                        Result = null,
                        Error = ex
                    };
                }
            }
        }

        /// <summary>
        /// Only a WebException whose status is a connection, name-resolution, send, keep-alive,
        /// timeout or unknown failure counts as retryable. A server error reply arrives with status
        /// ProtocolError and falls to default, so it is never retried, and no other exception type
        /// is retried either.
        /// </summary>
        private static bool ShouldRetryOnError(Exception ex)
        {
            var webException = ex as WebException;
            if (webException == null)
            {
                return false;
            }
            switch (webException.Status)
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
                case WebExceptionStatus.Success:
                case WebExceptionStatus.MessageLengthLimitExceeded:
                default:
                    return false;

            }
        }

        /// <summary>
        /// Same as Call, but runs it on a background task.
        /// </summary>
        public Task<ExternalWebCallResult> CallASync(ExternalWebCallArguments arguments)
        {
            Log.MethodEntered(Messages.DataProviderExternalCallModel, arguments);
            // Call turns the exceptions raised inside its try into the result, so the task
            // normally completes with an ExternalWebCallResult rather than faulting.
            return Task.Run<ExternalWebCallResult>(() => Call(arguments));
        }

        /// <summary>
        /// Runs Call on the thread pool and reports the outcome through the callbacks.
        /// </summary>
        public void CallBack(ExternalWebCallArguments arguments, Action OnSucceeded = null, Action<Exception> OnError = null)
        {
            Log.MethodEntered(Messages.DataProviderExternalCallModel, arguments);
            // Both callbacks run on the pool thread, not on the caller's thread.
            bool queued = System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    ExternalWebCallResult result = Call(arguments);
                    // A cancelled result has no error and triggers neither callback, since the
                    // call did not complete.
                    if (result != null && result.Error != null && OnError != null)
                    {
                        OnError(result.Error);
                    }
                    else if (result != null && result.Error == null && !result.Cancelled && OnSucceeded != null)
                    {
                        OnSucceeded();
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown by OnSucceeded or OnError is only logged here; the
                    // caller is not told.
                    Log.Write(Messages.ExceptionCallBack, ex.ToString());                    
                }
            });
        }

        /// <summary>
        /// A queued item that keeps the call's arguments as JSON so they can be rebuilt later;
        /// built with the parameterless constructor, it has no serialized data, and IsPending then
        /// reports false.
        /// </summary>
        internal sealed class WebExternalPayLoad : PayloadBase
        {
            private string serializedArguments;

            internal WebExternalPayLoad()
            {
            }

            internal WebExternalPayLoad(ExternalWebCallArguments arguments) : this()
            {
                // The display name is the WebExternalDisplay message formatted with the call's
                // URL.
                this.Name = string.Format(Strings.MessagesScreen.ApplicationMessages.WebExternalDisplay, arguments.Url);
                SerializeRequestData(arguments);            
            }

            public string Serialized
            {
                get { return serializedArguments; }
                set { serializedArguments = value; }
            }

            private void SerializeRequestData(ExternalWebCallArguments arguments)
            {
                try
                {
                    // If serialization fails, the error is only logged and Serialized stays null,
                    // so this payload can never be replayed.
                    Serialized = JsonConvert.SerializeObject(arguments);
                }
                catch (Exception ex)
                {
                    Log.Error(MSApp.ErrorWebCallArgumentSerialization, ex);
                }
            }
            /// <summary>
            /// Returns null both for an empty payload and for JSON that cannot be read, and
            /// IsPending treats either case as nothing to run.
            /// </summary>
            private ExternalWebCallArguments DeserializeRequestData()
            {
                if (string.IsNullOrEmpty(Serialized))
                {
                    return null;
                }
                try
                {
                    return JsonConvert.DeserializeObject<ExternalWebCallArguments>(Serialized);
                }
                catch (Exception ex)
                {
                    Log.Error(MSApp.ErrorWebCallArgumentDeserialization, ex);
                    return null;
                }
            }

            /// <summary>
            /// When online with retries left, it reduces the count and reruns the call
            /// synchronously, returning true whatever the outcome. A rerun that fails again queues
            /// a new payload carrying the reduced count. Example: a call with 2 retries fails and
            /// is queued, the rerun carries 1 and is queued again on failure, and the next rerun
            /// carries 0, so a further failure returns an Error instead of asking.
            /// </summary>
            internal override bool IsPending()
            {
                if (NetworkStateProvider.IsOnline)
	            {
                    ExternalWebCallArguments arguments = DeserializeRequestData();
                    if (arguments != null)
                    {
                        if (arguments.RetriesOnFailure > 0)
                        {
                            arguments.RetriesOnFailure -= 1;
                            Presentation.Presentation.ResolveInstanceCore.Resolve<IDataProviderExternalCallModel>().Call(arguments);
                            return true;
                        }
                    }
	            }
                return false;
            }
        }

        /// <summary>
        /// Maps the ratio of transferred bytes onto the progress interval from start to end
        /// and passes the result to the arguments.
        /// </summary>
        /// <param name="arguments">Arguments.</param>
        /// <param name="start">Progress interval begin.</param>
        /// <param name="end">Progress interval end.</param>
        /// <param name="item">Read this much bytes.</param>
        /// <param name="total">Read this much bytes at most.</param>
        private void AdjustPercentage(ExternalWebCallArguments arguments, int start, int end, int item, int total)
        {
            // A total of zero or less leaves the percentage where it was, which also avoids
            // dividing by zero.
            if (total > 0)
            {
                int range = end - start;
                float ratio = (float) item / (float) total;
                float progress = range * ratio;
                // The cast truncates, so a progress of 75.9 is reported as 75.
                arguments.SetPercentage((int)(start + progress));
            }
        }

    }
}
