/*
 * Declares YQJ, a contract over ApplicationInfo values kept in T under string keys, with current C
 * and O, an update-check time and interval, and events for application and item changes. Callers
 * choose among overload sets by passing cache types, an optional TimeSpan, or an Action callback
 * and a bool. RD reads a DataSet against an ApplicationInfo and reports through a progress
 * callback.
 */
using System;

namespace A
{
    internal interface YQJ
    {
        System.Collections.Generic.Dictionary< string, Pelvedor.ApplicationInfo > T { get; }
        Pelvedor.ApplicationInfo C { get; }
        Pelvedor.ApplicationItem O { get; }

        DateTime NextUpdateCheck { get; set; }
        TimeSpan NextUpdateCheckInterval { get; set; }

        event EventHandler< Pelvedor.Services.ApplicationChangedEventArgs > Q;
        event EventHandler< Pelvedor.Services.ApplicationItemChangedEventArgs > Z;

        bool W( string V );
        void VD( Pelvedor.Services.ApplicationCacheType V );
        /// <summary>
        /// Each VD overload without a TimeSpan has a twin that takes the same arguments plus a
        /// TimeSpan as its last parameter.
        /// </summary>
        void VD( Pelvedor.Services.ApplicationCacheType V, TimeSpan D );
        void VD( Pelvedor.ApplicationInfo V, Pelvedor.Services.ApplicationCacheType D );
        void VD( Pelvedor.ApplicationInfo V, Pelvedor.Services.ApplicationCacheType D, TimeSpan J );
        void VD( string V, Pelvedor.Services.ApplicationCacheType D );
        void VD( string V, Pelvedor.Services.ApplicationCacheType D, TimeSpan J );
        void DD( string V );

        long JD( Pelvedor.Services.ApplicationCacheType V );
        long JD( Pelvedor.Services.ApplicationCacheType V, Pelvedor.ApplicationInfo D );
        string UD( Pelvedor.ApplicationInfo V, Pelvedor.Services.ApplicationCacheType D );

        void GD();
        void GD( bool V );
        void GD( Action V );
        void GD( Action V, bool D );

        /// <summary>
        /// J is an out parameter, so callers receive the resulting ApplicationInfo through J rather
        /// than as a return value, and an implementation must assign it before returning.
        /// </summary>
        void RD( System.Data.DataSet V, Pelvedor.ApplicationInfo D, out Pelvedor.ApplicationInfo J, Pelvedor.ProgressCallback U );
        void XD();

        bool YD( string V );
        void H( Pelvedor.ApplicationInfo V );
        /// <summary>
        /// The callback receives a YQJ, which lets the caller act on an instance of this same
        /// contract.
        /// </summary>
        void ND( Action< YQJ > V );

        void QD();
        void ZD( Pelvedor.ApplicationInfo V );
        void MD( Pelvedor.ApplicationItem V );
        void MD( Pelvedor.ApplicationItem V, bool D );
    }
}
