// Stand-in for Mono.Android's Android.Content.Res.Resources.Theme: a context's theme, one of the app's styles in
// values/*.xml (<style name parent><item name="attr">value</item></style>). An attribute resolves to the item of
// that name in the style or, failing that, in its parents among the app's styles (the parent attribute, else the
// part of a dotted name before its last dot); the platform's own themes are not shipped, so nothing comes from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
	public partial class Resources
	{
		public partial class Theme : Java.Lang.Object
		{
			static Dictionary<string, XElement> styles;
			readonly string style;

			/// <summary>A theme of the given style ("@style/Name" or "Name"); null for none of the app's.</summary>
			internal Theme(string style)
			{
				this.style = style?.Replace("@style/", "").Replace("@android:style/", "android:");
			}

			/// <summary>
			/// Fills outValue with the attribute's value in this theme; false when the theme has no item for it. With
			/// resolveRefs, a reference (@color/name) is followed to the value it names.
			/// </summary>
			public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
			{
				var name = AttributeName(resid);
				if (name == null || style == null)
					return false;
				var text = Find(style, name, 0);
				if (text == null)
					return false;
				text = text.Trim();
				outValue.ResourceId = 0;
				if (text.StartsWith("@", StringComparison.Ordinal))
				{
					int id = Resources.System.GetIdentifier(text.Substring(1), null, null);
					outValue.ResourceId = id;
					if (!resolveRefs || id == 0)
					{
						outValue.Type = DataType.Reference;
						outValue.Data = id;
						return true;
					}
					text = AppResources.Find()?.Value(id);
					if (text == null)
					{
						outValue.Type = DataType.Reference;
						outValue.Data = id;
						return true;
					}
					text = text.Trim();
				}
				if (text.StartsWith("#", StringComparison.Ordinal))
				{
					outValue.Type = DataType.IntColorArgb8;
					outValue.Data = Android.Graphics.Color.ParseColor(text).ToArgb();
				}
				else if (text == "true" || text == "false")
				{
					outValue.Type = DataType.IntBoolean;
					outValue.Data = text == "true" ? 1 : 0;
				}
				else if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
				{
					outValue.Type = DataType.IntDec;
					outValue.Data = number;
				}
				else
				{
					outValue.Type = DataType.String;
					outValue.Data = 0;
				}
				return true;
			}

			// The item's text in the style or its parents; null when none has it.
			static string Find(string styleName, string attribute, int depth)
			{
				if (depth > 32 || !Styles().TryGetValue(styleName, out var element))
					return null;
				var item = element.Elements("item").FirstOrDefault(i => (string)i.Attribute("name") == attribute);
				if (item != null)
					return item.Value;
				var parent = (string)element.Attribute("parent");
				if (parent == null)
				{
					int dot = styleName.LastIndexOf('.');
					parent = dot > 0 ? styleName.Substring(0, dot) : null;
				}
				else
					parent = parent.Replace("@style/", "").Replace("@android:style/", "android:");
				return string.IsNullOrEmpty(parent) ? null : Find(parent, attribute, depth + 1);
			}

			static Dictionary<string, XElement> Styles()
			{
				if (styles != null)
					return styles;
				var found = new Dictionary<string, XElement>();
				var folder = AppResources.Find()?.Folder;
				var values = folder == null ? null : Path.Combine(folder, "values");
				if (values != null && Directory.Exists(values))
				{
					foreach (var file in Directory.GetFiles(values, "*.xml"))
						foreach (var element in XDocument.Load(file).Root.Elements("style"))
							if ((string)element.Attribute("name") != null)
								found[(string)element.Attribute("name")] = element;
				}
				return styles = found;
			}

			// The attribute's name as styles write it: the app's own (Resource.Attribute.x) as "x", the platform's
			// (Android.Resource.Attribute.ColorAccent) as "android:colorAccent".
			static string AttributeName(int resid)
			{
				var platform = typeof(Android.Resource.Attribute).GetFields(BindingFlags.Public | BindingFlags.Static)
					.FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == resid);
				if (platform != null)
					return "android:" + char.ToLowerInvariant(platform.Name[0]) + platform.Name.Substring(1);
				var app = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Resources).Assembly).SelectMany(LoadableTypes)
					.FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedType("Layout") != null);
				var field = app?.GetNestedType("Attribute")?.GetFields(BindingFlags.Public | BindingFlags.Static)
					.FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == resid);
				return field?.Name;
			}
		}
	}
}
