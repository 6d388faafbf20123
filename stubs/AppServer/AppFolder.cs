// Part of the app builder's server stand-in (stubs/AppServer): the folder of app definitions that the server serves,
// one <drawing number>/dd.xml each, read again when a file changes (a new version of that app). The folder may also
// hold designers.xml, the designers' accounts (a DataSet with a table Designers: Id, Email, Password, Name, Apps (the
// drawing numbers of their apps, comma separated)), and the files under images/ and documents/ that the app downloads.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace AppServer
{
	internal sealed class AppFolder
	{
		readonly Dictionary<string, AppDefinition> apps = new Dictionary<string, AppDefinition>(StringComparer.OrdinalIgnoreCase);

		internal AppFolder(string folder)
		{
			Folder = Path.GetFullPath(folder);
		}

		internal string Folder { get; }

		/// <summary>Every app in the folder, as its files are now.</summary>
		internal List<AppDefinition> All
		{
			get
			{
				lock (apps)
				{
					foreach (var file in Directory.GetFiles(Folder, "dd.xml", SearchOption.AllDirectories))
					{
						var drawing = Path.GetFileName(Path.GetDirectoryName(file));
						if (!apps.TryGetValue(drawing, out var app) || (ulong)File.GetLastWriteTimeUtc(file).Ticks != app.Modified)
							apps[drawing] = new AppDefinition(file);
					}
					foreach (var gone in apps.Values.Where(a => !File.Exists(a.File)).ToList())
						apps.Remove(gone.DrawingNo);
					return apps.Values.ToList();
				}
			}
		}

		internal AppDefinition ByDrawing(string drawingNo) => All.FirstOrDefault(a => string.Equals(a.DrawingNo, drawingNo, StringComparison.OrdinalIgnoreCase));

		internal AppDefinition ById(Guid id) => All.FirstOrDefault(a => a.Id == id);

		/// <summary>The app that holds the item.</summary>
		internal AppDefinition ByItem(Guid item) => All.FirstOrDefault(a => a.HasItem(item));

		/// <summary>The designers' accounts (designers.xml), or none.</summary>
		internal DataTable Designers
		{
			get
			{
				var file = Path.Combine(Folder, "designers.xml");
				var data = new DataSet();
				if (File.Exists(file))
					data.ReadXml(file);
				return data.Tables.Contains("Designers") ? data.Tables["Designers"] : new DataTable("Designers");
			}
		}
	}
}
