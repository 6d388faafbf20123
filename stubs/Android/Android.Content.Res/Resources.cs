// Stand-in for Mono.Android's Android.Content.Res.Resources: the app's resources by number and name. Names and
// numbers come from the Resource classes of the loaded assemblies (Resource.Layout.main, ...) and, for the
// "android" package, from Android.Resource; a value (a dimension such as "16dp") comes from ValueResolver, which
// the app's side sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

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
			var value = ValueResolver?.Invoke(id);
			if (value == null)
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return value;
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

		/// <summary>The string resource with this id; there are no string resources here unless the app ships them.</summary>
		public virtual string GetString(int id)
		{
			throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
		}

		/// <summary>The drawable resource with this id; there are none here unless the app ships them.</summary>
		public Android.Graphics.Drawables.Drawable GetDrawable(int id)
		{
			throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
		}
	}
}
