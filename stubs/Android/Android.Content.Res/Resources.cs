// Stand-in for Mono.Android's Android.Content.Res.Resources: the app's resources by number and name. Names and
// numbers come from the Resource classes of the loaded assemblies (Resource.Layout.main, ...) and, for the
// "android" package, from Android.Resource. The files are those that the app ships in the Resources folder beside
// its assembly, as aapt would pack them: layout/<name>.xml, drawable/<name>.png, values/*.xml (<string>, <color>,
// <dimen>), named after the fields of the app's Resource class (the one with a nested Layout class). A value (a
// dimension such as "16dp") comes from ValueResolver where that is set, else from the app's values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
		static readonly Resources system = new Resources();
		static readonly Dictionary<string, string> typeClasses = new Dictionary<string, string>
		{
			{ "anim", "Animation" }, { "array", "Array" }, { "attr", "Attribute" }, { "bool", "Boolean" }, { "color", "Color" },
			{ "dimen", "Dimension" }, { "drawable", "Drawable" }, { "id", "Id" }, { "integer", "Integer" }, { "layout", "Layout" },
			{ "menu", "Menu" }, { "mipmap", "Mipmap" }, { "raw", "Raw" }, { "string", "String" }, { "style", "Style" }, { "xml", "Xml" },
		};

		Resources()
		{
		}

		/// <summary>The resources every context of the process shares.</summary>
		public static Resources System
		{
			get { return system; }
		}

		/// <summary>The text of a resource's value, by its number; null when there is none.</summary>
		public static Func<int, string> ValueResolver { get; set; }

		public Configuration Configuration { get; } = new Configuration();

		/// <summary>The view side's device screen.</summary>
		public virtual Android.Util.DisplayMetrics DisplayMetrics
		{
			get { return Android.Util.DisplayMetrics.Device; }
		}

		/// <summary>The number of a resource by name and type (dimen, string, ...); 0 when there is none.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			int colon = name.IndexOf(':'), slash = name.IndexOf('/');
			if (slash > 0)
			{
				defType = name.Substring(colon + 1, slash - colon - 1);
				if (colon > 0)
					defPackage = name.Substring(0, colon);
				name = name.Substring(slash + 1);
			}
			if (defType == null || !typeClasses.TryGetValue(defType, out var typeClass))
				return 0;
			IEnumerable<Type> roots = defPackage == "android"
				? new[] { typeof(Android.Resource) }
				: AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Resources).Assembly).SelectMany(LoadableTypes).Where(t => t.Name == "Resource" && !t.IsNested);
			// The platform's names are Java's (simple_spinner_item), its fields C#'s (SimpleSpinnerItem).
			if (defPackage == "android" && name.Length > 0)
				name = string.Concat(name.Split('_').Where(p => p.Length > 0).Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
			foreach (var root in roots)
			{
				var field = root.GetNestedType(typeClass)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
				if (field != null && field.FieldType == typeof(int))
					return (int)field.GetValue(null);
			}
			return 0;
		}

		static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		string Value(int id)
		{
			var value = ValueResolver?.Invoke(id) ?? AppResources.Find()?.Value(id);
			if (value == null)
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return value;
		}

		/// <summary>The file of a layout, drawable or other file resource of the app by its number; null when there is none.</summary>
		internal static string FileOf(int id)
		{
			return AppResources.Find()?.File(id);
		}

		// The app's resource table: its Resource class and the Resources folder beside its assembly. Looked up on first
		// use, once the app's assembly is loaded.
		sealed class AppResources
		{
			static readonly Dictionary<string, string> folders = typeClasses.ToDictionary(p => p.Value, p => p.Key);
			static AppResources found;

			readonly Dictionary<int, (string Type, string Name)> names = new Dictionary<int, (string Type, string Name)>();
			readonly Dictionary<string, string> values = new Dictionary<string, string>();
			readonly string folder;

			AppResources(Type resource)
			{
				foreach (var nested in resource.GetNestedTypes())
				{
					if (!folders.TryGetValue(nested.Name, out var type))
						continue;
					foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						names[(int)field.GetValue(null)] = (type, field.Name);
				}
				folder = Path.Combine(Path.GetDirectoryName(resource.Assembly.Location) ?? AppContext.BaseDirectory, "Resources");
				var valuesFolder = Path.Combine(folder, "values");
				if (Directory.Exists(valuesFolder))
				{
					foreach (var file in Directory.GetFiles(valuesFolder, "*.xml"))
					{
						foreach (var element in XDocument.Load(file).Root.Elements())
						{
							var name = (string)element.Attribute("name");
							if (name != null)
								values[element.Name.LocalName + "/" + name] = element.Value;
						}
					}
				}
			}

			public static AppResources Find()
			{
				if (found != null)
					return found;
				var resource = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Resources).Assembly).SelectMany(LoadableTypes)
					.FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedType("Layout") != null);
				if (resource != null)
					found = new AppResources(resource);
				return found;
			}

			// The Resources folder beside the app's assembly.
			public string Folder
			{
				get { return folder; }
			}

			public string File(int id)
			{
				if (!names.TryGetValue(id, out var entry))
					return null;
				var directory = Path.Combine(folder, entry.Type);
				if (!Directory.Exists(directory))
					return null;
				return Directory.GetFiles(directory, entry.Name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == entry.Name);
			}

			public string Value(int id)
			{
				return names.TryGetValue(id, out var entry) && values.TryGetValue(entry.Type + "/" + entry.Name, out var value) ? value : null;
			}
		}

		/// <summary>A dimension resource in whole pixels: px as given, dp and sp times the density, rounded.</summary>
		public int GetDimensionPixelSize(int id)
		{
			var value = Value(id).Trim();
			float density = Configuration.DensityDpi / 160f;
			var units = new[] { ("px", 1f), ("dip", density), ("dp", density), ("sp", density), ("pt", Configuration.DensityDpi / 72f), ("in", Configuration.DensityDpi), ("mm", Configuration.DensityDpi / 25.4f) };
			foreach (var (unit, scale) in units)
			{
				if (value.EndsWith(unit, StringComparison.Ordinal) && float.TryParse(value.Substring(0, value.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
				{
					var pixels = number * scale;
					int size = (int)(pixels + 0.5f);
					return size != 0 ? size : pixels == 0 ? 0 : pixels > 0 ? 1 : -1;
				}
			}
			throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " type is not a dimension: " + value);
		}

		public partial class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string name) : base(name)
			{
			}
		}

		/// <summary>The string resource with this id, from the app's values.</summary>
		public virtual string GetString(int id)
		{
			var value = AppResources.Find()?.Value(id);
			if (value == null)
				throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
			return value;
		}

		/// <summary>The drawable resource with this id: the app's image file of that name; the platform's own icons
		/// (package 0x01, such as ic_menu_send) are blank, as the app's images are.</summary>
		public Android.Graphics.Drawables.Drawable GetDrawable(int id)
		{
			if ((id >> 24) == 0x01)
				return new Android.Graphics.Drawables.ColorDrawable();
			var bitmap = Android.Graphics.BitmapFactory.DecodeFile(FileOf(id));
			if (bitmap == null)
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return new Android.Graphics.Drawables.BitmapDrawable(this, bitmap);
		}

		/// <summary>The colour resource with this id (#RRGGBB or #AARRGGBB in the app's values).</summary>
		public Android.Graphics.Color GetColor(int id)
		{
			return Android.Graphics.Color.ParseColor(Value(id).Trim());
		}
	}
}
