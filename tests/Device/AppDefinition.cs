using System;
using System.Data;
using System.IO;
using System.Linq;

namespace Tests
{
	// An app definition as a test makes it: a copy of the bundled app's (001_A/Assets/resources/1234AB/dd.xml, a
	// DataSet), to which the test adds its items under the menu, their properties, and the rows of data lists.
	internal sealed class AppDefinition
	{
		internal const string DrawingNo = "1234AB";

		// The ids of the bundled app: its application, its root item, its "Application" item and its first "Menu".
		internal static readonly Guid ApplicationId = new Guid("a1234ab0-0000-4000-8000-000000000001");
		internal static readonly Guid Root = new Guid("a1234ab0-0000-4000-8000-000000000010");
		internal static readonly Guid ApplicationItem = new Guid("a1234ab0-0000-4000-8000-000000000011");
		internal static readonly Guid Menu = new Guid("a1234ab0-0000-4000-8000-000000000012");

		internal AppDefinition()
		{
			Data = new DataSet();
			Data.ReadXml(Path.Combine(Repository.Root, "001_A", "Assets", "resources", DrawingNo, "dd.xml"));
		}

		internal DataSet Data { get; }

		/// <summary>Adds an item of the widget under the parent, after its other children, with "key=value" properties.</summary>
		internal Guid Add(Guid parent, string caption, string widget, params string[] properties)
		{
			var items = Data.Tables["ApplicationItems"];
			var id = Guid.NewGuid();
			var row = items.NewRow();
			row["Id"] = id;
			row["ParentID"] = parent;
			row["ApplicationId"] = ApplicationId;
			row["Caption"] = caption;
			row["Widget"] = widget;
			row["Order"] = items.Rows.Cast<DataRow>().Count(r => r["ParentID"] is Guid p && p == parent);
			row["IsActive"] = true;
			items.Rows.Add(row);
			foreach (var property in properties)
			{
				int split = property.IndexOf('=');
				Set(id, property.Substring(0, split), property.Substring(split + 1));
			}
			return id;
		}

		/// <summary>The item's row in ApplicationItems (to set its WidgetId, say).</summary>
		internal DataRow Item(Guid id)
		{
			return Data.Tables["ApplicationItems"].Rows.Cast<DataRow>().Single(r => (Guid)r["Id"] == id);
		}

		/// <summary>Sets the item's property, replacing the value it had.</summary>
		internal void Set(Guid item, string key, string value)
		{
			var properties = Data.Tables["Properties"];
			var row = properties.Rows.Cast<DataRow>().FirstOrDefault(r => (Guid)r["ApplicationItemId"] == item && (string)r["Key"] == key);
			if (row == null)
			{
				row = properties.NewRow();
				row["ApplicationItemId"] = item;
				row["Key"] = key;
				properties.Rows.Add(row);
			}
			row["Value"] = value;
		}

		/// <summary>Writes the definition as the runtime reads dd.dat: the app's data stream format, encrypted with the web service address.</summary>
		internal void Write(string file, string url)
		{
			using (var plain = new MemoryStream())
			{
				MitaDex.DataStreamConverter.DataTableToStream(Data, plain, true);
				plain.Position = 0;
				using (var output = File.Create(file))
					new CoffeeEncryption(url).EncryptStream(plain, output);
			}
		}
	}
}
