using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;

namespace A
{
    /// <summary>
    /// A structure describing a http request
    /// </summary>
    internal interface RHR<T0>
    {
        /// <summary>
        /// Any kind of object that can be used to identify a request
        /// </summary>
        T0 ID{get;set;}
        /// <summary>
        /// Contains the http result
        /// </summary>
        Object Result{get;set;}
        /// <summary>
        /// The URL to be retrieved
        /// </summary>
        string URL{get;set;}
        /// <summary>
        /// The (virtual) path to which the result should be saved. May be null
        /// </summary>
        string OutputPath{get;set;}
        /// <summary>
        /// A path where the request result will be saved in case the request fails
        /// </summary>
        string FallBackOutputPath{get;set;}
        /// <summary>
        /// Whether the data should be stored in encrypted form (if OutputPath is not null)
        /// </summary>
        bool SaveEncrypted{get;set;}
        /// <summary>
        /// If the filepath ends with .secure, an explicit encryption token can be selected by setting this member
        /// </summary>
        string EncryptionToken{get;set;}
        /// <summary>
        /// Permits an action to be defined that should be executed when the request has been processed. Useful for chaining server operations.
        /// The handler will be enqueued with a high priority (higher than typical newly added calls), allowing for certain control over the sequence of processing
        /// </summary>
        RHR<T0> ContinueWith{get;set;} 
        /// <summary>
        /// Custom user argumentss, to be passed to the handler function
        /// </summary>
        Dictionary<string, Object> Arguments{get;set;}
        /// <summary>
        /// A web header collection that may be used in a security handler
        /// </summary>
        WebHeaderCollection WebHeaderCollection{get;set;}

        /// <summary>
        /// Perform processing steps after the request has completed successfully
        /// </summary>
        void Z();
        /// <summary>
        /// Perform processing steps after completion of the server-side processing
        /// </summary>
        void C(Exception exception);
        /// <summary>
        /// Picks a boolean from the Args collection. Returns <paramref name="defaultValue"/> if no matching element is found
        /// </summary>
        bool O(string key, bool defaultValue);
        /// <summary>
        /// Returns an object from the Args collection. Returns <paramref name="defaultValue"/> if no matching element is found
        /// </summary>
        Q Y<Q>(string key, Q defaultValue);
    }
}
