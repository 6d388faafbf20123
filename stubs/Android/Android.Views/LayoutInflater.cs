// Stand-in for Mono.Android's Android.Views.LayoutInflater: builds a view tree from a layout XML file. There are
// no compiled resources here: the layout of a resource number is the app's Resources/layout/<name>.xml, named by
// its Resource class (Android.Content.Res.Resources finds both), or a small built-in one of the platform's own
// (android.R.layout.simple_spinner_item); LayoutResolver, where set, is asked first (a file path or the XML text
// itself). Ids written by name (@+id/title) get their numbers from IdResolver, where set, else from the app's
// Resource.Id. Views are made by element name (LinearLayout, android.webkit.WebView, Pelvedor.Controls.Foo)
// through their (Context, IAttributeSet) constructor, as the device does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public partial class LayoutInflater : Java.Lang.Object
	{
		public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

		static readonly string[] ShortNamePrefixes = { "Android.Widget.", "Android.Webkit.", "Android.Views." };
		static readonly ConcurrentDictionary<string, Type> viewTypes = new ConcurrentDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

		// The layout of a resource number: a path to an XML file or the XML text; null when the app's own is meant.
		public static Func<int, string> LayoutResolver { get; set; }

		// The number of an id given by name (@+id/name), 0 when the app's own is meant; ids written as numbers
		// (@+id/2131427476) need none.
		public static Func<string, int> IdResolver { get; set; }

		// The platform's layouts that the app uses: one TextView with the id android.R.id.text1.
		static readonly Dictionary<int, string> platformLayouts = new Dictionary<int, string>
		{
			{ Android.Resource.Layout.SimpleSpinnerItem, "<TextView xmlns:android=\"" + AndroidNamespace + "\" android:id=\"@android:id/text1\" android:layout_width=\"match_parent\" android:layout_height=\"wrap_content\" android:singleLine=\"true\" />" },
			{ Android.Resource.Layout.SimpleSpinnerDropDownItem, "<TextView xmlns:android=\"" + AndroidNamespace + "\" android:id=\"@android:id/text1\" android:layout_width=\"match_parent\" android:layout_height=\"48dp\" android:singleLine=\"true\" />" },
		};

		protected LayoutInflater(Context context)
		{
			Context = context;
		}

		protected LayoutInflater(LayoutInflater original, Context newContext) : this(newContext)
		{
			Factory = original.Factory;
		}

		protected LayoutInflater(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual Context Context { get; private set; }

		public IFactory Factory { get; set; }

		public static LayoutInflater From(Context context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			return new PhoneLayoutInflater(context);
		}

		public static LayoutInflater FromContext(Context context)
		{
			return From(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			return Inflate(LoadLayout(resource), root, attachToRoot);
		}

		static XElement LoadLayout(int resource)
		{
			string source = LayoutResolver != null ? LayoutResolver(resource) : null;
			if (string.IsNullOrEmpty(source))
				source = Android.Content.Res.Resources.FileOf(resource);
			if (string.IsNullOrEmpty(source))
				platformLayouts.TryGetValue(resource, out source);
			if (string.IsNullOrEmpty(source))
				throw new InflateException("No layout for resource ID #0x" + resource.ToString("x"));
			try
			{
				XDocument document = source.TrimStart().StartsWith("<") ? XDocument.Parse(source) : XDocument.Load(source);
				return document.Root;
			}
			catch (Exception e) when (e is System.Xml.XmlException || e is IOException)
			{
				throw new InflateException("Layout resource ID #0x" + resource.ToString("x") + " cannot be read: " + e.Message, e);
			}
		}

		View Inflate(XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				InflateChildren(element, root);
				return root;
			}

			View view = CreateView(element, root);
			Attributes attrs = new Attributes(element, Context);
			ViewGroup.LayoutParams parameters = null;
			if (root != null)
			{
				parameters = root.GenerateLayoutParams(attrs);
				if (!attachToRoot)
					view.LayoutParameters = parameters;
			}
			InflateChildren(element, view);
			if (root != null && attachToRoot)
			{
				root.AddView(view, parameters);
				return root;
			}
			return view;
		}

		void InflateChildren(XElement element, View parent)
		{
			foreach (XElement child in element.Elements())
			{
				string name = child.Name.LocalName;
				if (name == "requestFocus")
				{
					parent.Focusable = true;
					parent.RequestFocus();
					continue;
				}

				ViewGroup group = parent as ViewGroup;
				if (group == null)
					throw new InflateException("<" + name + "> cannot be a child of " + parent.GetType().Name + ", which is not a ViewGroup");
				if (name == "include")
				{
					Include(child, group);
					continue;
				}
				if (name == "merge")
					throw new InflateException("<merge /> must be the root element");
				View view = CreateView(child, group);
				Attributes attrs = new Attributes(child, Context);
				ViewGroup.LayoutParams parameters = group.GenerateLayoutParams(attrs);
				InflateChildren(child, view);
				group.AddView(view, parameters);
			}
			parent.FinishInflate();
		}

		void Include(XElement include, ViewGroup parent)
		{
			Attributes includeAttrs = new Attributes(include, Context);
			int layout = includeAttrs.GetAttributeResourceValue(null, "layout", 0);
			if (layout == 0)
				throw new InflateException("You must specify a valid layout reference. The layout ID " + includeAttrs.GetAttributeValue(null, "layout") + " is not valid.");
			XElement element = LoadLayout(layout);
			if (element.Name.LocalName == "merge")
			{
				InflateChildren(element, parent);
				return;
			}

			View view = CreateView(element, parent);
			Attributes attrs = new Attributes(element, Context);
			ViewGroup.LayoutParams parameters;
			try
			{
				// The include's own layout_width and layout_height win over those of the included root.
				parameters = parent.GenerateLayoutParams(includeAttrs);
			}
			catch (Exception)
			{
				parameters = parent.GenerateLayoutParams(attrs);
			}
			InflateChildren(element, view);
			int id = includeAttrs.GetAttributeResourceValue(AndroidNamespace, "id", View.NoId);
			if (id != View.NoId)
				view.Id = id;
			string visibility = includeAttrs.GetAttributeValue(AndroidNamespace, "visibility");
			if (visibility == "visible")
				view.Visibility = ViewStates.Visible;
			else if (visibility == "invisible")
				view.Visibility = ViewStates.Invisible;
			else if (visibility == "gone")
				view.Visibility = ViewStates.Gone;
			parent.AddView(view, parameters);
		}

		View CreateView(XElement element, View parent)
		{
			string name = element.Name.LocalName;
			if (name == "view")
				name = (string)element.Attribute("class") ?? throw new InflateException("<view> without a class attribute");
			Attributes attrs = new Attributes(element, Context);
			if (Factory != null)
			{
				View made = Factory.OnCreateView(name, Context, attrs);
				if (made != null)
					return made;
			}
			return CreateView(name, null, attrs);
		}

		public View CreateView(string name, string prefix, IAttributeSet attrs)
		{
			Type type = FindViewType(prefix == null ? name : prefix + name);
			if (type == null)
				throw new InflateException("Error inflating class " + name + ": no such view class");
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
			if (constructor == null)
				throw new InflateException("Error inflating class " + name + ": no constructor (Context, IAttributeSet)");
			try
			{
				return (View)constructor.Invoke(new object[] { Context, attrs });
			}
			catch (TargetInvocationException e)
			{
				throw new InflateException("Error inflating class " + name, e.InnerException);
			}
		}

		// The view class of an element name: a short name of the platform (TextView), or a full name, written as C#
		// (Pelvedor.Controls.Foo) or as Java (pelvedor.controls.Foo, android.support.v4.view.ViewPager).
		static Type FindViewType(string name)
		{
			return viewTypes.GetOrAdd(name, n =>
			{
				List<Type> types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes).Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract).ToList();
				if (n.IndexOf('.') < 0)
				{
					foreach (string prefix in ShortNamePrefixes)
					{
						Type platform = types.FirstOrDefault(t => t.FullName == prefix + n);
						if (platform != null)
							return platform;
					}
				}
				string fullName = n.Replace('$', '+');
				return types.FirstOrDefault(t => t.FullName == fullName) ?? types.FirstOrDefault(t => string.Equals(t.FullName, fullName, StringComparison.OrdinalIgnoreCase));
			});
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

		// The attributes of a layout element; the size units are turned into pixels with the metrics of the context.
		internal static int Dimension(IAttributeSet attrs, string name, int defaultValue)
		{
			string value = attrs == null ? null : attrs.GetAttributeValue(AndroidNamespace, name);
			int pixels;
			return value != null && TryParseDimension(value, Metrics(attrs), out pixels) ? pixels : defaultValue;
		}

		// layout_width and layout_height: match_parent, wrap_content or a size; where a layout leaves one out (the
		// device would refuse it) the view wraps its content.
		internal static int LayoutDimension(IAttributeSet attrs, string name)
		{
			string value = attrs == null ? null : attrs.GetAttributeValue(AndroidNamespace, name);
			if (value == "match_parent" || value == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			if (value == "wrap_content")
				return ViewGroup.LayoutParams.WrapContent;
			int pixels;
			return value != null && TryParseDimension(value, Metrics(attrs), out pixels) ? pixels : ViewGroup.LayoutParams.WrapContent;
		}

		// gravity and layout_gravity: names joined by | (center_vertical|right) or a number.
		internal static GravityFlags Gravity(IAttributeSet attrs, string name, GravityFlags defaultValue)
		{
			string value = attrs == null ? null : attrs.GetAttributeValue(AndroidNamespace, name);
			if (value == null)
				return defaultValue;
			int number;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return (GravityFlags)number;
			GravityFlags gravity = GravityFlags.NoGravity;
			foreach (string part in value.Split('|'))
			{
				switch (part.Trim())
				{
					case "top": gravity |= GravityFlags.Top; break;
					case "bottom": gravity |= GravityFlags.Bottom; break;
					case "left": gravity |= GravityFlags.Left; break;
					case "right": gravity |= GravityFlags.Right; break;
					case "start": gravity |= GravityFlags.Start; break;
					case "end": gravity |= GravityFlags.End; break;
					case "center": gravity |= GravityFlags.Center; break;
					case "center_vertical": gravity |= GravityFlags.CenterVertical; break;
					case "center_horizontal": gravity |= GravityFlags.CenterHorizontal; break;
					case "fill": gravity |= GravityFlags.Fill; break;
					case "fill_vertical": gravity |= GravityFlags.FillVertical; break;
					case "fill_horizontal": gravity |= GravityFlags.FillHorizontal; break;
					default: return defaultValue;
				}
			}
			return gravity;
		}

		static DisplayMetrics Metrics(IAttributeSet attrs)
		{
			Attributes own = attrs as Attributes;
			Context context = own != null ? own.Context : null;
			DisplayMetrics metrics = context != null && context.Resources != null ? context.Resources.DisplayMetrics : null;
			return metrics ?? DisplayMetrics.Device;
		}

		internal static bool TryParseDimension(string value, DisplayMetrics metrics, out int pixels)
		{
			pixels = 0;
			value = value.Trim();
			int end = value.Length;
			while (end > 0 && char.IsLetter(value[end - 1]))
				end--;
			float number;
			if (!float.TryParse(value.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return false;
			ComplexUnitType unit;
			switch (value.Substring(end))
			{
				case "":
				case "px":
					unit = ComplexUnitType.Px;
					break;
				case "dp":
				case "dip":
					unit = ComplexUnitType.Dip;
					break;
				case "sp":
					unit = ComplexUnitType.Sp;
					break;
				case "pt":
					unit = ComplexUnitType.Pt;
					break;
				case "in":
					unit = ComplexUnitType.In;
					break;
				case "mm":
					unit = ComplexUnitType.Mm;
					break;
				default:
					return false;
			}
			float result = TypedValue.ApplyDimension(unit, number, metrics);
			pixels = (int)(result >= 0 ? result + 0.5f : result - 0.5f);
			if (pixels == 0 && number != 0)
				pixels = number > 0 ? 1 : -1;
			return true;
		}

		// Resource references in a layout: @+id/name, @id/2131427476, @layout/2130903077, @android:id/text1, a plain number.
		internal static int ResolveReference(string value, int defaultValue)
		{
			if (string.IsNullOrEmpty(value))
				return defaultValue;
			string name = value;
			if (value.StartsWith("@"))
			{
				int slash = value.IndexOf('/');
				if (slash < 0)
					return defaultValue;
				name = value.Substring(slash + 1);
			}
			int number;
			if (name.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number))
				return number;
			if (int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number;
			if (!value.StartsWith("@"))
				return defaultValue;
			number = IdResolver != null && !value.StartsWith("@android:") ? IdResolver(name) : 0;
			if (number == 0)
				number = Android.Content.Res.Resources.System.GetIdentifier(value.TrimStart('@', '+'), null, null);
			return number != 0 ? number : defaultValue;
		}

		public interface IFactory : IJavaObject
		{
			View OnCreateView(string name, Context context, IAttributeSet attrs);
		}

		// The inflater that From hands out.
		sealed class PhoneLayoutInflater : LayoutInflater
		{
			public PhoneLayoutInflater(Context context) : base(context)
			{
			}

			public PhoneLayoutInflater(LayoutInflater original, Context newContext) : base(original, newContext)
			{
			}
		}

		// The attributes of one layout element, by namespace and name.
		internal sealed class Attributes : Java.Lang.Object, IAttributeSet
		{
			readonly List<XAttribute> attributes;

			public Attributes(XElement element, Context context)
			{
				attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
				Context = context;
			}

			public Context Context { get; private set; }

			public int AttributeCount
			{
				get { return attributes.Count; }
			}

			public string GetAttributeName(int index)
			{
				return attributes[index].Name.LocalName;
			}

			public string GetAttributeValue(int index)
			{
				return attributes[index].Value;
			}

			public string GetAttributeValue(string namespaceUri, string name)
			{
				XAttribute attribute = attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null ? a.Name.Namespace == XNamespace.None : a.Name.NamespaceName == namespaceUri));
				return attribute != null ? attribute.Value : null;
			}

			public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
			{
				string value = GetAttributeValue(namespaceUri, attribute);
				return value == "true" ? true : value == "false" ? false : defaultValue;
			}

			public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
			{
				string value = GetAttributeValue(namespaceUri, attribute);
				int number;
				if (value == null)
					return defaultValue;
				if (value.StartsWith("#") && int.TryParse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number))
					return value.Length <= 7 ? unchecked((int)0xFF000000) | number : number;
				if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && int.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number))
					return number;
				return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : defaultValue;
			}

			public float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue)
			{
				string value = GetAttributeValue(namespaceUri, attribute);
				float number;
				return value != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : defaultValue;
			}

			public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
			{
				return ResolveReference(GetAttributeValue(namespaceUri, attribute), defaultValue);
			}
		}
	}
}
