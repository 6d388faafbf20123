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
	/// <summary>
	/// Cache of DataSets keyed by request. It can build a DataSet from JSON, text or XML.
	/// </summary>
	internal interface IDataSetCache
		{
			/// <summary>
			/// Compression is on by default.
			/// </summary>
			void Save(System.Data.DataSet data, QRJ request, bool compress = true);

			System.Data.DataSet FromJson(QRJ request, Newtonsoft.Json.Linq.JToken json);
			
      System.Data.DataSet FromText(QRJ request, string text);

      System.Data.DataSet FromXml(QRJ request, XDocument document);

			void Delete(QRJ request);

			System.Data.DataSet Load(QRJ request);

			/// <summary>
			/// Pass ignoreExpiry as true to return stale data as well.
			/// </summary>
			System.Data.DataSet Load(QRJ request, bool ignoreExpiry);

			DateTime GetLastModified(QRJ request);

			string GetFilePath(QRJ request);

			bool Exists(QRJ request);
		} 
	#endregion
}
