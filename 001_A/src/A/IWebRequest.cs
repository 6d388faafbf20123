using System;
using System.Collections.Generic;
namespace A
{
    /// <summary>
    /// A download request keyed by TId; ContinueWith may chain a follow-up request.
    /// </summary>
    interface IWebRequest<TId>
    {
        /// <summary>Gets or sets a unique value that identifies the request.</summary>
        TId ID
        {
            get;
            set;
        }
        /// <summary>Gets or sets the response object.</summary>
        object Result
        {
            get;
            set;
        }
        /// <summary>Gets or sets the URL from which to download data.</summary>
        string URL
        {
            get;
            set;
        }
        /// <summary>Gets or sets the path to which to save the downloaded file.</summary>
        string OutputPath
        {
            get;
            set;
        }
        /// <summary>
        /// A second location to save to, alongside OutputPath.
        /// </summary>
        string FallBackOutputPath
        {
            get;
            set;
        }
        /// <summary>Gets or sets the a boolean indicating whether to encrypt and save the file.</summary>
        bool SaveEncrypted
        {
            get;
            set;
        }
        /// <summary>Gets or sets the value to use as encryption token.</summary>
        string EncryptionToken
        {
            get;
            set;
        }
        /// <summary>
        /// Request to run after this one; null means none.
        /// </summary>
        IWebRequest<TId> ContinueWith
        {
            get;
            set;
        }
        Dictionary<string, object> Arguments
        {
            get;
            set;
        }
        System.Net.WebHeaderCollection WebHeaderCollection
        {
            get;
            set;
        }
        /// <summary>
        /// Completed and Failed carry event args with the request ID type.
        /// </summary>
        event EventHandler<Pelvedor.YAQ<TId>> Completed;

        event EventHandler<Pelvedor.YAQ<TId>> Failed;
        /// <summary>
        /// Marks success and should raise Completed.
        /// </summary>
        void Complete();

        /// <summary>
        /// Marks failure with the given error and should raise Failed.
        /// </summary>
        void Fail(System.Exception error);

        /// <summary>
        /// Returns defaultValue when the key is absent from Arguments.
        /// </summary>
        bool GetFlag(string key, bool defaultValue);
        /// <summary>
        /// Returns defaultValue when the key is absent.
        /// </summary>
        T GetArgument<T>(string key, T defaultValue);
    }
}
