/*
 * Describes one download job keyed by TId: the source URL, primary and fallback output paths,
 * optional encrypted saving, and extra arguments and headers. A request can chain to a follow-up
 * through ContinueWith. It keeps a text history that grows through AppendHistory. It ends through
 * Complete or Fail.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Net;

    internal interface IDownloadRequest<TId>
    {
        string History { get; set; }
        void AppendHistory(string entry);
        TId ID { get; set; }
        object Result { get; set; }
        string Url { get; set; }
        string OutputPath { get; set; }
        string FallBackOutputPath { get; set; }
        bool SaveEncrypted { get; set; }
        string EncryptionToken { get; set; }
        IDownloadRequest<TId> ContinueWith { get; set; }
        Dictionary<string, object> Arguments { get; set; }
        WebHeaderCollection WebHeaderCollection { get; set; }
        /// <summary>
        /// Completed and Failed both carry Pelvedor.YAQ&lt;TId&gt; arguments.
        /// </summary>
        event EventHandler<Pelvedor.YAQ<TId>> Completed;
        event EventHandler<Pelvedor.YAQ<TId>> Failed;
        void Complete();
        void Fail(Exception exception);
        bool GetBoolArgument(string key, bool defaultValue);
        T GetArgument<T>(string key, T defaultValue);
    }
}
