/*
 * Describes a generic request: a typed ID, a result object, a URL, primary and fallback output
 * paths, an encryption flag with its token, arguments and web headers. Two events carry DJE<T0>
 * arguments, and HE takes an Exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace A
{
    internal interface CJE<T0>
    {
        T0 ID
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
        /// <summary>
        /// Holds another request of the same ID type, so requests can be linked one after another.
        /// </summary>
        CJE<T0> ContinueWith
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
        event EventHandler<DJE<T0>> H;
        event EventHandler<DJE<T0>> O;
        void Z ();
        void HE (Exception H);
        bool EE (string H, bool O);
        /// <summary>
        /// Generic method whose type parameter H is unrelated to the event named H; it takes a
        /// string and an H value and returns an H.
        /// </summary>
        H LE<H> (string p0, H O);
    }
}
