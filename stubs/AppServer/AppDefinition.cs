// Part of the app builder's server stand-in (stubs/AppServer): one app that the server serves, read from
// <folder>/<drawing number>/dd.xml (a DataSet in XML, as 001_A/Assets/resources/1234AB/dd.xml). The file's time of
// change is the app's structure and content time stamp; its content names its deployment (the MD5 of its bytes), so
// that a device that has this version, as the bundled app's apps.dat says, finds it up to date.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace AppServer
{
	internal sealed class AppDefinition
	{
		internal AppDefinition(string file)
		{
			File = file;
			DrawingNo = Path.GetFileName(Path.GetDirectoryName(file)).ToUpperInvariant();
			Modified = (ulong)System.IO.File.GetLastWriteTimeUtc(file).Ticks;
			Data = new DataSet();
			Data.ReadXml(file);
			var items = Data.Tables["ApplicationItems"];
			Id = items != null && items.Rows.Count > 0 ? Call.ToGuid(items.Rows[0]["ApplicationId"]) ?? Guid.Empty : Guid.Empty;
			DeploymentId = new Guid(MD5.HashData(System.IO.File.ReadAllBytes(file)));
		}

		internal string File { get; }

		internal string DrawingNo { get; }

		internal Guid Id { get; }

		internal ulong Modified { get; }

		internal Guid DeploymentId { get; }

		internal DataSet Data { get; }

		internal string Name => Application == null ? DrawingNo : Application["Name"] as string ?? DrawingNo;

		internal DataRow Application => Data.Tables.Contains("Application") && Data.Tables["Application"].Rows.Count > 0 ? Data.Tables["Application"].Rows[0] : null;

		/// <summary>The value of an item's property, or null.</summary>
		internal string Property(Guid item, string key)
		{
			var properties = Data.Tables["Properties"];
			if (properties == null)
				return null;
			return properties.Rows.Cast<DataRow>().Where(r => Call.ToGuid(r["ApplicationItemId"]) == item && string.Equals(r["Key"] as string, key, StringComparison.OrdinalIgnoreCase))
				.Select(r => r["Value"] as string).FirstOrDefault();
		}

		/// <summary>The ids of the items of the given widget.</summary>
		internal Guid[] Items(string widget)
		{
			var items = Data.Tables["ApplicationItems"];
			return items.Rows.Cast<DataRow>().Where(r => string.Equals(r["Widget"] as string, widget, StringComparison.OrdinalIgnoreCase))
				.Select(r => Call.ToGuid(r["Id"]) ?? Guid.Empty).ToArray();
		}

		internal bool HasItem(Guid item)
		{
			return Data.Tables["ApplicationItems"].Rows.Cast<DataRow>().Any(r => Call.ToGuid(r["Id"]) == item);
		}

		/// <summary>
		/// The app's structure (every table but the CMS lists' content), or its content (the CmsContent_ tables), with
		/// its Application row and the time stamps the app keeps. A caller that has this version already gets the
		/// Application row alone.
		/// </summary>
		internal DataSet Part(bool content, ulong since)
		{
			var part = new DataSet("Deployment");
			foreach (DataTable table in Data.Tables)
			{
				bool isContent = table.TableName.StartsWith("CmsContent_", StringComparison.OrdinalIgnoreCase);
				if (table.TableName == "Application" || (isContent == content && since < Modified))
					part.Tables.Add(table.Copy());
			}
			if (!part.Tables.Contains("Application"))
				part.Tables.Add(new DataTable("Application"));
			var application = part.Tables["Application"];
			foreach (var column in new[] { "TimestampStructure", "TimestampContent" })
				if (!application.Columns.Contains(column))
					application.Columns.Add(column, typeof(string));
			if (!application.Columns.Contains("ServerTime"))
				application.Columns.Add("ServerTime", typeof(DateTime));
			if (application.Rows.Count == 0)
				application.Rows.Add(application.NewRow());
			var row = application.Rows[0];
			row["TimestampStructure"] = Modified.ToString();
			row["TimestampContent"] = Modified.ToString();
			row["ServerTime"] = DateTime.UtcNow;
			return part;
		}
	}
}
