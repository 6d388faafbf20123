using Newtonsoft.Json.Linq;
using System;
using Pelvedor.DataModel;
using System.Data;
using System.Xml.Linq;

namespace A
{
    /// <summary>
    /// Loads, saves and reads cached data sets keyed by an AMWebservice, from JSON, text or XML sources.
    /// </summary>
    internal interface AGL
    {
        void VE (DataSet H, AMWebservice O, bool I = true);
        DataSet CE (AMWebservice H, JToken O);
        DataSet BE (AMWebservice H, string O);
        DataSet WE (AMWebservice H, XDocument O);
        void SE (AMWebservice H);
        DataSet NE (AMWebservice H);
        DataSet NE (AMWebservice H, bool O);
        DateTime KE (AMWebservice H);
        string FE (AMWebservice H);
        bool QE (AMWebservice H);
    }
}
