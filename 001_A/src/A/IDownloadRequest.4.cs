/*
 * Contract for a download identified by a TId. It carries the source URL, output and fallback
 * paths, encrypted saving with a token, headers and arguments, and a follow-up request of the same
 * TId via ContinueWith. Completed and Failed events sit beside Complete and Fail.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace A
{
    internal interface IDownloadRequest<TId>
    {
        TId ID { get; set; }
        object Result { get; set; }
        string URL { get; set; }
        string OutputPath { get; set; }
        string FallBackOutputPath { get; set; }
        bool SaveEncrypted { get; set; }
        string EncryptionToken { get; set; }
        IDownloadRequest<TId> ContinueWith { get; set; }
        Dictionary<string, object> Arguments { get; set; }
        WebHeaderCollection WebHeaderCollection { get; set; }

        event EventHandler<TWE<TId>> Completed;
        event EventHandler<TWE<TId>> Failed;

        void Complete();
        void Fail(Exception exception);
        bool GetArgument(string key, bool defaultValue);
        T GetArgument<T>(string key, T defaultValue);
    }
}
