/*
 * Holds an XDE client and offers DataSet and ApplicationInfo operations. Q takes an optional
 * progress callback, and Z must assign its out ApplicationInfo.
 */
using Android.Content;
using System.Collections.Generic;
using Pelvedor;
using ICSharpCode.SharpZipLib.Zip;
using System.Data;

namespace A
{
    internal interface IDW
    {
        XDE Client { get; set; }
        void J();
        List<string> Q(string I, ProgressCallback W = null, bool V = false);
        int R(DataSet I, ApplicationInfo W);
        int D(DataSet I, DataSet W);
        void Z(ApplicationInfo I, out ApplicationInfo W);
    }
}
