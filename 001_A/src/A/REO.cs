/*
 * Generic request record identified by an ID of type TId. It carries a URL, a primary and a
 * fallback output path, an encryption flag and token, a free-form Arguments dictionary, web
 * headers and an untyped Result. ContinueWith links it to a following request of the same kind.
 * The TTO and UTO delegates receive such a request together with a file path or byte input, and
 * EIJ exposes one through JH.
 */
using System.Collections.Generic;
using Pelvedor;
using System;
using System.Net;

namespace A
{
    internal interface REO<TId>
    {
        TId ID
        {
            get;
            set;
        }

        object Result
        {
            get;
            set;
        }

        string URL
        {
            get;
            set;
        }

        string OutputPath
        {
            get;
            set;
        }

        string FallBackOutputPath
        {
            get;
            set;
        }

        bool SaveEncrypted
        {
            get;
            set;
        }

        string EncryptionToken
        {
            get;
            set;
        }

        REO<TId> ContinueWith
        {
            get;
            set;
        }

        Dictionary<string, object> Arguments
        {
            get;
            set;
        }

        WebHeaderCollection WebHeaderCollection
        {
            get;
            set;
        }

        void V();
        /// <summary>
        /// C and R both read by string key and take a default value of the expected type; R is
        /// generic, so the caller chooses the value type.
        /// </summary>
        bool C(string key, bool defaultValue);
        TValue R<TValue>(string key, TValue defaultValue);
        void N(Exception exception);
    }
}
