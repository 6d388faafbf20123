using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Xml.Linq;

namespace A
{
    /// <summary>
    /// Loads, saves and reads cached data sets keyed by an LHL, from JSON, text or XML sources.
    /// </summary>
    internal interface AGL
    {
        void VE (DataSet H, LHL O, bool I = true);
        DataSet CE (LHL H, JToken O);
        DataSet BE (LHL H, string O);
        DataSet WE (LHL H, XDocument O);
        void SE (LHL H);
        DataSet NE (LHL H);
        DataSet NE (LHL H, bool O);
        DateTime KE (LHL H);
        string FE (LHL H);
        bool QE (LHL H);
    }
}
