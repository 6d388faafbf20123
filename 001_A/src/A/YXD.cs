/*
 * Declares the generic YXD contract: an ID of type V, string and path settings, an encryption flag
 * and token, an argument dictionary, web headers, a ContinueWith link to another YXD, and two
 * events carrying YAQ of V.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Data.Common;

namespace A
{
    internal interface YXD< V >
    {
        string History { get; set; }

        void VD( string p0 );

        V ID { get; set; }
        object Result { get; set; }

        string DD { get; set; }
        string OutputPath { get; set; }

        string FallBackOutputPath { get; set; }

        bool SaveEncrypted { get; set; }
        string EncryptionToken { get; set; }

        YXD< V > ContinueWith { get; set; }

        Dictionary< string, Object > Arguments { get; set; }
        WebHeaderCollection WebHeaderCollection { get; set; }

        event EventHandler< Pelvedor.YAQ< V > > H;
        event EventHandler< Pelvedor.YAQ< V > > W;

        void JD();
        void UD( Exception p0 );
        bool GD( string p0, bool D );
        /// <summary>
        /// The type of the second argument fixes T0 and therefore the return type; for example,
        /// passing false as D makes RD return a bool.
        /// </summary>
        T0 RD< T0 >( string p0, T0 D );
    }
}
