/*
 * Contract for a cache of DataSet objects keyed by an LZC source. Data can be stored, built from
 * JSON, plain text or XML for a source, loaded back with or without expired entries, and cleared.
 * Each source can also be checked for existence, storage path and last modification time.
 */
using System;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
namespace A
{
    internal interface IDataSetCache
    {
        /// <summary>
        /// Overwrite defaults to true, so a call that leaves it out passes true.
        /// </summary>
        void Store(DataSet data, LZC source, Boolean overwrite = true);
        DataSet FromJson(LZC source, JToken json);
        DataSet FromText(LZC source, String text);
        DataSet FromXml(LZC source, XDocument document);
        void Clear(LZC source);
        DataSet Load(LZC source);
        DataSet Load(LZC source, bool includeExpired);
        DateTime GetLastModified(LZC source);
        String GetPath(LZC source);
        Boolean Exists(LZC source);
    }
}
