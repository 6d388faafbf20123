using System.Collections.Generic;
using System.Net;

namespace A {
    internal interface IRequest<T> {
        /// <summary>
        /// Text log of the request's steps, which AppendHistory extends.
        /// </summary>
        string History { get; set; }
        void AppendHistory(string entry);

        // Unique ID for the request, within a Way.
        T ID { get; set; }

        // The result of the request
        object Result { get; set; }

        // Can be used for identifying which URL is being downloaded. This value is not matched, so can be trivially modified. Used to be called display URL.
        string DisplayUrl { get; set; }

        // Can be used to store file to. OutputPath should be stored somewhere < 260 characters otherwise certain directory traversal functions will not work
        string OutputPath { get; set; }

        // If populated (non-null), used to store files to when the app is unable to store the file in the standard location
        string FallBackOutputPath { get; set; }

        /// <summary>
        /// When set, the file is stored encrypted using EncryptionToken.
        /// </summary>
        bool SaveEncrypted { get; set; }

        string EncryptionToken { get; set; }

        /// <summary>
        /// Request to run after this one has completed.
        /// </summary>
        IRequest<T> ContinueWith { get; set; }
        /// <summary>
        /// Extra arguments, read with GetArgument or GetBoolArgument, which return the default when
        /// the key is missing.
        /// </summary>
        Dictionary<string, object> Arguments { get; set; }

        /// <summary>
        /// Headers sent with the request.
        /// </summary>
        WebHeaderCollection WebHeaderCollection { get; set; }

        /// <summary>
        /// Complete raises Completed, and Fail raises Failed with the exception.
        /// </summary>
        event System.EventHandler<LAL<T>> Completed;
        event System.EventHandler<LAL<T>> Failed;

        void Complete();
        void Fail(System.Exception exception);
        bool GetBoolArgument(string key, bool defaultValue);
        T0 GetArgument<T0>(string key, T0 defaultValue);
    }
}
