/*
 * Describes a web request keyed by an ID of type T. It carries a URL, an output path and a
 * fallback path, a flag and token for encrypted saving, headers, arguments and another linked
 * request. It also raises completion and error events.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Net;


    interface IRequest<T> {
        T ID { get; set; }
        object Result { get; set; }
        string URL { get; set; }
        string OutputPath { get; set; }
        string FallBackOutputPath { get; set; }
        bool SaveEncrypted { get; set; }
        string EncryptionToken { get; set; }
        IRequest<T> ContinueWith { get; set; }
        Dictionary<string, object> Arguments { get; set; }
        WebHeaderCollection WebHeaderCollection { get; set; }
        event EventHandler<ZPH<T>> RequestCompleted;
        event EventHandler<ZPH<T>> RequestError;
        void RegisterForCallbacks();
        void OnRequestException(Exception ex);
        bool GetBoolArgument(string key, bool defaultValue);
        TValue GetArgument<TValue>(string key, TValue defaultValue);
    }
}
