/*
 * Declares a contract around a settable Pelvedor service client. W turns a string into a list of
 * strings, with an optional progress callback and flag. N and Q each return an int from DataSets,
 * and Y hands back an ApplicationInfo through an out parameter.
 */
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data;

namespace A
{
    internal interface CDL
    {
        Pelvedor.IPelvedorService Client
        {
            get;
            set;
        }
        void C ();
        List<string> W (string H, Pelvedor.ProgressCallback O = null, bool I = false);
        int N (DataSet H, Pelvedor.ApplicationInfo O);
        int Q (DataSet H, DataSet O);
        void Y (Pelvedor.ApplicationInfo H, out Pelvedor.ApplicationInfo O);
    }
}
