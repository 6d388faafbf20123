/*
 * Declares an application manager contract: lookups of application info by string, the current
 * application info and item, a schedule for update checks, and change and completion events. Most
 * operations come as overload families that add optional application, DPL kind, TimeSpan, callback
 * or flag arguments to a shorter base form.
 */
using System;
using System.Collections.Generic;
using Pelvedor;
using Java.Security;
using ZXing;
using System.Data;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using Pelvedor.DataModel;
using Android.OS;
using System.Collections.Concurrent;

namespace A
{
    internal interface FML
    {
        /// <summary>
        /// Dictionary of ApplicationInfo values keyed by string, exposed read-only.
        /// </summary>
        Dictionary<string, Pelvedor.ApplicationInfo> TE
        {
            get;
        }
        Pelvedor.ApplicationInfo JE
        {
            get;
        }
        Pelvedor.ApplicationItem GE
        {
            get;
        }
        /// <summary>
        /// NextUpdateCheck and NextUpdateCheckInterval are both settable, so callers can move the
        /// next check time or change the spacing between checks.
        /// </summary>
        DateTime NextUpdateCheck
        {
            get;
            set;
        }
        TimeSpan NextUpdateCheckInterval
        {
            get;
            set;
        }
        event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> N;
        event EventHandler<Pelvedor.CompletedEventArgs> Q;
        bool ZE (string H);
        /// <summary>
        /// Six HL overloads: each takes a DPL, with an optional target given as an ApplicationInfo
        /// or a string, and an optional TimeSpan.
        /// </summary>
        void HL (DPL H);
        void HL (DPL H, TimeSpan O);
        void HL (Pelvedor.ApplicationInfo H, DPL O);
        void HL (Pelvedor.ApplicationInfo H, DPL O, TimeSpan I);
        void HL (string H, DPL O);
        void HL (string H, DPL O, TimeSpan I);
        void EL (string H);
        /// <summary>
        /// Returns a long for a DPL kind, optionally narrowed to one application.
        /// </summary>
        long LL (DPL H);
        long LL (DPL H, Pelvedor.ApplicationInfo O);
        string OL (Pelvedor.ApplicationInfo H, DPL O);
        /// <summary>
        /// Four IL overloads combine an optional completion Action with an optional bool.
        /// </summary>
        void IL ();
        void IL (bool H);
        void IL (System.Action H);
        void IL (System.Action H, bool O);
        /// <summary>
        /// Takes a DataSet and an ApplicationInfo, reports progress through the callback and
        /// returns an ApplicationInfo via out.
        /// </summary>
        void ML (System.Data.DataSet H, Pelvedor.ApplicationInfo O, out Pelvedor.ApplicationInfo I, Pelvedor.ProgressCallback D);
        void DL ();
        bool PL (string H);
        void VL (Pelvedor.ApplicationInfo H);
        /// <summary>
        /// Takes a callback that is handed an FML.
        /// </summary>
        void CL (System.Action<FML> H);
        void BL ();
        void WL (Pelvedor.ApplicationInfo H);
        void SL (Pelvedor.ApplicationItem H);
        void SL (Pelvedor.ApplicationItem H, bool O);
    }
}
