/*
 * Declares how data for a ZOL descriptor is parsed from JSON, XML or text into a DataSet, merged,
 * loaded under a per-descriptor cache key, reset and checked for expiry. The merge replace flag
 * defaults to true.
 */
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace A
{
    interface IWSListContentDescriptor
    {
        void Merge(DataSet data, ZOL descriptor, bool replace = true);
        DataSet ParseJson(ZOL descriptor, JToken token);
        DataSet Parse(ZOL descriptor, string content);
        DataSet ParseXml(ZOL descriptor, XDocument document);
        void Reset(ZOL descriptor);
        DataSet Load(ZOL descriptor);
        DataSet Load(ZOL descriptor, bool force);
        System.DateTime GetLastModified(ZOL descriptor);
        string GetCacheKey(ZOL descriptor);
        bool IsExpired(ZOL descriptor);
    }
}
