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

		/// <summary>Makes the item one of its parent's data sources (such as a menu's MenuStyling), which the runtime
		/// keeps apart from the parent's children.</summary>
		internal void MakeDataSource(Guid item)
		{
			var items = Data.Tables["ApplicationItems"];
			if (!items.Columns.Contains("IsDataSource"))
				items.Columns.Add("IsDataSource", typeof(bool));
			Item(item)["IsDataSource"] = true;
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
				row["Id"] = Guid.NewGuid();
				row["ApplicationItemId"] = item;
				row["Key"] = key;
				properties.Rows.Add(row);
			}
			row["Value"] = value;
		}

		/// <summary>Gives the item a CMS list (a CmsLists row) with these rows, in this order: a row is its name, or its
		/// fields as "Name=..;Url=.." (other fields are the row's extra fields). The rows are the list's CmsContent_&lt;id&gt;
		/// table, which Write stores beside dd.dat as the runtime does.</summary>
		internal Guid AddList(Guid item, params string[] rows)
		{
			var lists = Data.Tables["CmsLists"];
			foreach (var column in new[] { "ApplicationItemId", "CmsListTypeId" })
				if (!lists.Columns.Contains(column))
					lists.Columns.Add(column, typeof(Guid));
			var id = Guid.NewGuid();
			lists.Rows.Add(id, item, Guid.Empty);
			var content = Data.Tables.Add("CmsContent_" + id.ToString("N"));
			content.Columns.Add("Id", typeof(Guid));
			content.Columns.Add("CMSListId", typeof(Guid));
			content.Columns.Add("Order", typeof(int));
			for (int i = 0; i < rows.Length; i++)
			{
				var row = content.Rows.Add(Guid.NewGuid(), id, i);
				foreach (var field in rows[i].Contains('=') ? rows[i].Split(';') : new[] { "Name=" + rows[i] })
				{
					var name = field.Substring(0, field.IndexOf('='));
					if (!content.Columns.Contains(name))
						content.Columns.Add(name, typeof(string));
					row[name] = field.Substring(field.IndexOf('=') + 1);
				}
			}
			return id;
		}

		/// <summary>Sets the CMS list's type (CmsListTypeId), by which a preset list's screen finds its lists.</summary>
		internal void SetListType(Guid list, string type)
		{
			Data.Tables["CmsLists"].Rows.Cast<DataRow>().Single(r => (Guid)r["Id"] == list)["CmsListTypeId"] = new Guid(type);
		}

		/// <summary>Gives the CMS list a data table (its DataTableId) whose fields, in DataField, are these text fields, each
		/// shown with its name.</summary>
		internal void AddFields(Guid list, params string[] names)
		{
			var lists = Data.Tables["CmsLists"];
			if (!lists.Columns.Contains("DataTableId"))
				lists.Columns.Add("DataTableId", typeof(Guid));
			var table = Guid.NewGuid();
			lists.Rows.Cast<DataRow>().Single(r => (Guid)r["Id"] == list)["DataTableId"] = table;
			var fields = Data.Tables["DataField"] ?? Data.Tables.Add("DataField");
			if (fields.Columns.Count == 0)
				foreach (var (column, type) in new[] { ("Id", typeof(Guid)), ("DataTableId", typeof(Guid)), ("DataTypeId", typeof(Guid)), ("Name", typeof(string)), ("DisplayName", typeof(string)), ("IsVisible", typeof(bool)), ("Order", typeof(int)) })
					fields.Columns.Add(column, type);
			for (int i = 0; i < names.Length; i++)
				fields.Rows.Add(Guid.NewGuid(), table, new Guid("3E29102E-FBD6-E111-BE16-00155D130A1E"), names[i], names[i], true, i);
		}

		/// <summary>Writes the definition as the runtime reads dd.dat: the app's data stream format, encrypted with the web service address;
		/// the rows of each CMS list go beside it, in CmsContent_&lt;id&gt;.dat in the same format.</summary>
		internal void Write(string file, string url)
		{
			foreach (var content in Data.Tables.Cast<DataTable>().Where(t => t.TableName.StartsWith("CmsContent_")).ToList())
			{
				using (var output = File.Create(Path.Combine(Path.GetDirectoryName(file), content.TableName + ".dat")))
					MitaDex.DataStreamConverter.DataTableToStream(content, output);
				Data.Tables.Remove(content);
			}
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
