/*
 * Declares a cache of DataSet results keyed by an AMWebservice request. It covers saving with
 * optional compression, converting JSON, text or XML into a DataSet, and loading with or without
 * an expiry check. It also reports existence, file path and last-modified time, and deletes
 * entries.
 */
using System;

using System.Xml.Linq;
using System.Xml.Serialization;
using System.Web;
using ICSharpCode.SharpZipLib.GZip;

using Pelvedor.DataModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Encoding = System.Text.Encoding;
using WebException = System.Net.WebException;
using System.Net.Http;

namespace A
{
	#region interface
	internal interface IDataSetCache
		{
			/// <summary>
			/// compress defaults to true, and that default is compiled into each caller.
			/// </summary>
			void Save(System.Data.DataSet data, AMWebservice request, bool compress = true);

			System.Data.DataSet FromJson(AMWebservice request, Newtonsoft.Json.Linq.JToken json);
			
      System.Data.DataSet FromText(AMWebservice request, string text);

      System.Data.DataSet FromXml(AMWebservice request, XDocument document);

			void Delete(AMWebservice request);

			System.Data.DataSet Load(AMWebservice request);

			System.Data.DataSet Load(AMWebservice request, bool ignoreExpiry);

			DateTime GetLastModified(AMWebservice request);

			string GetFilePath(AMWebservice request);

			bool Exists(AMWebservice request);
		} 
	#endregion
}
