/*
 * Ties one inflated view tree to a bound content object. Named control proxies go into SenderMap
 * and binders into Binders, and SetNewBoundObject pushes each new object through every registered
 * binder to evaluate or undo it. A static, lock-guarded cache turns setter text or resource file
 * names into parsed LayoutView instances. Bare Grid markup is first rewritten through the
 * gridReplacements regexes and wrapped in a LayoutView document before parsing. Dispose raises
 * Destroyed once and detaches its handlers, then destroys each registered proxy, disposes its view
 * and empties the map and the binder list.
 */
using A;
namespace Pelvedor
{
	using System;
	using Android;
	using global::Android.App;
	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Views;
	using global::Android.OS;
	using global::Android.Util;
	using global::Android.Webkit;
	using System.Linq;
	using System.Collections.Generic;
	using Pelvedor.Scripting;
	using global::Android.Support.V4.Widget;
	using static Helpers;
	using System.Xml.Linq;
	using System.Text.RegularExpressions;
	using static global::Android.Resource;
	using System.Net.Http;
	using global::Android.Support.V4.App;

	//==============================================================================================
	internal sealed class ControlBinder : IDisposable
	{
		private global::Android.Views.View mVisualRoot = null;
		private CMSListContent mBoundObject = null;
		private Style mStyle = null;
		private bool mShowLayout = false;
		private ScriptEngine mScriptEngine = null;
		/// <summary>
		/// Lookups by control name ignore case, so AddView with the same name in different casing
		/// replaces the earlier proxy instead of adding a second one.
		/// </summary>
		private Dictionary<string, ControlProxy> mSenderMap = new Dictionary<string, ControlProxy>(StringComparer.OrdinalIgnoreCase);
		private List<IViewBinder> mViewBinders = new List<IViewBinder>();
		private List<BinderBase> mBinders = new List<BinderBase>();
		/// <summary>
		/// Stays true until the first SetNewBoundObject call that reaches the binders; after that,
		/// a null object no longer triggers evaluation.
		/// </summary>
		private bool mFirstSet = true;
		/// <summary>
		/// Content hash of the last CMSListContent passed to SetNewBoundObject, or -1 before any.
		/// Together with reference equality it lets unchanged content skip re-evaluation.
		/// </summary>
		private int mContentHash = -1;

		//==========================================================================================
		public ControlBinder(CMSListContent boundObject = null)
		{
			BoundObject = boundObject;
		}

		//==========================================================================================
		private static readonly KeyValuePair<Regex, MatchEvaluator>[] gridReplacements = new KeyValuePair<Regex, MatchEvaluator>[]
		{
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(StringTable.Get(99639)), FormatValueA),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(StringTable.Get(99694)), FormatValueB),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(StringTable.Get(99759)), FormatValueC),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(StringTable.Get(99816)), FormatNamedValue),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(StringTable.Get(99893)), FormatAttributes),
		};

		/// <summary>
		/// Setter tried by LayoutForSetterOrDefault when the requested setter yields no layout.
		/// </summary>
		internal static string DefaultLayoutKey = StringTable.Get(99940);

		/// <summary>
		/// Keyed by the string hash of the setter text exactly as passed in, before any regex
		/// cleanup or trimming. Shared by all instances and touched only under cacheLock.
		/// </summary>
		internal static Dictionary<int, LayoutView> controlCache = new Dictionary<int, LayoutView>();

		/// <summary>
		/// Held for the whole lookup and parse, so concurrent requests for the same setter wait and
		/// then find the first caller's entry, unless caching is disabled.
		/// </summary>
		private static object cacheLock = new object();

		//==========================================================================================
		public global::Android.Views.View VisualRoot
		{
			get => mVisualRoot;
			set => mVisualRoot = value;
		}

		//==========================================================================================
		public event Action Destroyed;

		//==========================================================================================
		public CMSListContent BoundObject
		{
			get => mBoundObject;
			private set => mBoundObject = value;
		}

		//==========================================================================================
		public Style Style
		{
			// With no explicit style, falls back to the style for the root view's context; before
			// VisualRoot is set, null is passed as that context.
			get => mStyle ?? Style.ForContext(VisualRoot?.Context);
			set => mStyle = value;
		}

		//==========================================================================================
		public List<BinderBase> Binders { get => mBinders; }

		//==========================================================================================
		public Dictionary<string, ControlProxy> SenderMap { get => mSenderMap; } 

		//==========================================================================================
		public List<IViewBinder> ViewBinders { get => mViewBinders; }

		//==========================================================================================
		public bool ShowLayout
		{
			get => mShowLayout;
			set => mShowLayout = value;
		}

		//==========================================================================================
		public ScriptEngine ScriptEngine
		{
			get => mScriptEngine;
			set => mScriptEngine = value;
		}

		//==========================================================================================
		~ControlBinder()
		{
			Logger.Trace(StringTable.Get(98818), StringTable.Get(98831));
			// The finalizer passes false, so only the trace runs; events, proxies and views are
			// released only by an explicit Dispose call.
			Dispose(false);
		}

		//==========================================================================================
		public void ExecuteEvent(string eventName, string parameter)
		{
			if (ScriptEngine != null)
			{
				// Without a script engine the event is silently dropped.
				ScriptEngine.ExecuteEvent(eventName, parameter, null, 0);
			}
		}

		//==========================================================================================
		internal Q GetView<Q>(string name) where Q : ControlProxy
		{
			// Returns null when the name is unknown; an entry of another proxy type makes the cast
			// throw InvalidCastException.
			if (SenderMap.ContainsKey(name))
			{
				return (Q)SenderMap[name];
			}
			else
			{
				return default(Q);
			}
		}

		//==========================================================================================
		internal Q GetViewContainer<Q>(string name)
		{
			// Unlike GetView, a mismatched type for the proxy's underlying view is logged and
			// becomes default(Q) instead of throwing.
			if (SenderMap.TryGetValue(name, out var proxy))
			{
				try
				{
					return (Q)proxy.View;
				}
				catch (InvalidCastException)
				{
					Logger.Error("{0} is invalid type.", name);
				}
			}
			return default(Q);
		}

		//==========================================================================================
		internal static string ResourceNameForTablet(string filename)
		{
			// Phones resolve the name as given; tablets first try a variant with _lg inserted
			// before the extension.
			if (!DeviceInfo.IsTablet)
			{
				return ResourceHelpers.GetResourceIdName(filename);
			}

			string resourceName = filename;

			var lastIndex = resourceName.LastIndexOf('.');
			// lastIndex > 0 leaves names with no dot, or only a leading dot, unchanged; for
			// example "main.xml" becomes "main_lg.xml".
			if (lastIndex > 0)
			{
				 resourceName = resourceName.Substring(0, lastIndex) + "_lg" + resourceName.Substring(lastIndex, resourceName.Length - lastIndex);
			}

			var res = ResourceHelpers.GetResourceIdName(resourceName);

			// When no tablet variant resolves, the plain name is resolved instead, so tablets
			// still get a layout.
			if (string.IsNullOrEmpty(res))
			{
				res = ResourceHelpers.GetResourceIdName(filename);
			}

			return res;
		}

		//==========================================================================================
		public static LayoutView LayoutForControlFromFilename(string setterOrFilename)
		{
			// The resolved resource name, not the file name, is passed on as the setter and so
			// also becomes the cache key.
			var path = ResourceNameForTablet(setterOrFilename);
			if (!string.IsNullOrEmpty(path))
			{
				return LayoutForSetter(path);
			}

			return null;
		}

		//==========================================================================================
		public static LayoutView LayoutForSetterOrDefault(string setter)
		{
			// Tries the default key when the setter is empty or fails to parse, and still returns
			// null if that fails as well.
			return LayoutForSetter(setter) ?? LayoutForSetter(DefaultLayoutKey);
		}

		//==========================================================================================
		public static LayoutView LayoutForSetter(string setter)
		{
			if (string.IsNullOrEmpty(setter))
			{
				return null;
			}

			lock (cacheLock)
			{
				// The key is hashed before cleanup, so setters that differ only in surrounding
				// whitespace normally get separate entries that each parse to the same layout.
				int key = setter.GetHashCode();
				// A cached layout is refreshed with ReCache and reused. With caching disabled,
				// every call parses again and overwrites the entry.
				if (!DeviceInfo.LayoutCacheDisabled && controlCache.TryGetValue(key, out var ret))
				{
					ret.ReCache();
					return ret;
				}

				// Removes whatever the table pattern matches, then surrounding whitespace; a
				// setter that ends up empty returns null and is not cached.
				setter = Regex.Replace(setter, StringTable.Get(98968), "");
				setter = setter.Trim(' ', '\n', '\t', '\r');
				if (string.IsNullOrEmpty(setter))
				{
					return null;
				}

				bool isFullLayout = true;
				LayoutView layout;

				if (setter.StartsWith("<Grid"))
				{
					isFullLayout = false;
					string xaml = setter;
					// Each replacement runs on the output of the one before, so the array order
					// decides which pattern sees text that is already rewritten.
					Array.ForEach(gridReplacements, r => xaml = r.Key.Replace(xaml, r.Value));

					// Only the exact "<Grid>" and "</Grid>" tags are removed, leaving the grid's
					// children directly under the wrapper root for the grid branch below.
					setter = @"<?xml version=""1.0"" encoding=""utf-8""?>
					<!-- CMA Setter=stringValue([CMA/]layouts/cockpit.axaml) -->
					<LayoutView xmlns=""http://schemas.layouts.example/CockpitLayouts"">
						" + xaml.Replace("</Grid>", "").Replace("<Grid>", "") + @"
					</LayoutView>";
				}

				var llXML = XmlParser.Parse(setter);
				// A parse failure is logged and returns null without touching the cache.
				if (llXML == null)
				{
					Logger.Warn("ERROR setter not found");
					return null;
				}

				if (isFullLayout)
				{
					LayoutContext context = null;
					context = new LayoutContext(llXML);
					layout = new LayoutView(context);

					// In preview mode a non-link layout is not parsed at all; it only receives
					// three fixed properties, one of them read from app settings.
					if (!context.IsLinkLayout && DeviceInfo.IsPreviewMode)
					{
						layout.SetProperty(StringTable.Get(18018), StringTable.Get(17805));
						layout.SetProperty(StringTable.Get(99165), StringTable.Get(99182));
						layout.SetProperty(StringTable.Get(48580), AppSettings.Values[StringTable.Get(99187)]);
					}
					else if (string.Equals(llXML.Name.LocalName, StringTable.Get(99339), StringComparison.OrdinalIgnoreCase))
					{
						// A root with the table-given name acts as a wrapper, so only its first
						// child element is parsed.
						layout.Parse(llXML.Elements().FirstOrDefault());
					}
					else
					{
						layout.Parse(llXML);
					}
				}
				else
				{
					// Grid setters skip LayoutContext and parse the first child with the
					// table-given name, passing null when there is none.
					layout = new LayoutView().ParseGrid(llXML.Elements(StringTable.Get(56048)).FirstOrDefault());
				}

				// Stored even when caching is disabled, replacing any earlier entry under the same
				// key.
				controlCache[key] = layout;
				return layout;
			}
		}

		//==========================================================================================
		public void AddView(string name, ControlProxy view)
		{
			// A later view under the same name replaces the map entry, but an earlier IViewBinder
			// remains in ViewBinders.
			SenderMap[name] = view;
			if (view.View is IViewBinder)
			{
				ViewBinders.Add(view.View as IViewBinder);
			}
		}

		//==========================================================================================
		public void AddBinder(BinderBase binder)
		{
			Binders.Add(binder);

			// A binder added after an object is bound is evaluated at once so it catches up;
			// otherwise it waits for SetNewBoundObject.
			if (BoundObject != null)
			{
				binder.DoEvaluate(BoundObject);
			}
		}

		//==========================================================================================
		public void SetNewBoundObject(object boundObject, bool undo = false)
		{
			if (boundObject != null && boundObject is CMSListContent)
			{
				// The hash is updated before the comparison, so a changed hash is remembered for
				// the next call even as evaluation proceeds.
				var previous = mContentHash;
				mContentHash = (boundObject as CMSListContent).GetContentHash();
				// The same instance with an unchanged content hash is a no-op.
				if ((object)BoundObject == boundObject && previous == mContentHash)
				{
					return;
				}
			}

			// Any argument that is not CMSListContent leaves BoundObject null, while the binders
			// below still receive the original object.
			BoundObject = boundObject as CMSListContent;

			// After the first call, null is stored but not evaluated; the very first call runs
			// every binder once, even with null.
			if (boundObject == null && mFirstSet == false)
			{
				return;
			}

			mFirstSet = false;

			foreach (var binder in Binders)
			{
				// Binders run in the order they were added; undo selects DoUndo on every binder,
				// otherwise DoEvaluate.
				if (undo)
				{
					binder.DoUndo(boundObject);
				}
				else
				{
					binder.DoEvaluate(boundObject);
				}
			}
		}

		//==========================================================================================
		public void ClickDefaultButton()
		{
			if (SenderMap.Count == 0)
			{
				return;
			}

			// Three names from the string table are tried in order, and the first button found is
			// clicked.
			var button = GetView<ButtonProxy>(StringTable.Get(99352))
				?? GetView<ButtonProxy>(StringTable.Get(99371))
				?? GetView<ButtonProxy>(StringTable.Get(99388));
			if (button != null)
			{
				AndroidExtensions.NotDestroyed(button.Button, b => b.PerformClick());
				return;
			}

			// Without a named default, a click happens only when exactly one ButtonProxy is
			// registered; with several or none, the case is only logged.
			var buttons = SenderMap.Values.Where(p => p is ButtonProxy);
			int count = buttons.Count();
			if (count == 1)
			{
				AndroidExtensions.NotDestroyed((buttons.First() as ButtonProxy).Button, b => b.PerformClick());
				return;
			}

			if (count > 1)
			{
				Logger.Info(StringTable.Get(99411));
				return;
			}

			Logger.Info(StringTable.Get(99526));
		}

		//==========================================================================================
		internal void RequestLayout()
		{
			// Does nothing until VisualRoot has been set.
			if (VisualRoot == null)
			{
				return;
			}
			VisualRoot.RequestLayout();
		}

		//==========================================================================================
		public void Dispose()
		{
			Dispose(true);
		}

		//==========================================================================================
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				Logger.Trace(StringTable.Get(99571), StringTable.Get(99588));
				// Handlers run once and are then detached and cleared, so a second Dispose call
				// has none to raise.
				EventHelpers.SafeInvoke(Destroyed);
				DelegateHelpers.DetachAll(Destroyed);
				Destroyed = null;

				foreach (var pair in SenderMap)
				{
					// Each proxy is destroyed before its view is disposed; views that are not
					// IDisposable are left as they are.
					pair.Value.Destroy();
					(pair.Value.View as IDisposable)?.Dispose();
				}

				// With the map and binders emptied, later SetNewBoundObject calls reach no binders
				// and name lookups find nothing.
				SenderMap.Clear();
				Binders.Clear();
			}
		}

		//==========================================================================================
		private static string FormatValueA(Match match)
		{
			// The three single-value evaluators each put one named group of the grid match into
			// their own table template; a group that did not match contributes an empty string.
			return string.Format(StringTable.Get(564063), match.Groups[StringTable.Get(48580)].Value);
		}

		//==========================================================================================
		private static string FormatValueB(Match match)
		{
			return string.Format(StringTable.Get(564080), match.Groups[StringTable.Get(48580)].Value);
		}

		//==========================================================================================
		private static string FormatValueC(Match match)
		{
			return string.Format(StringTable.Get(564111), match.Groups[StringTable.Get(48580)].Value);
		}

		//==========================================================================================
		private static string FormatNamedValue(Match match)
		{
			// Two named groups fill the template's first and second slots, in that order.
			return string.Format(StringTable.Get(133599), match.Groups[StringTable.Get(97769)].Value, match.Groups[StringTable.Get(48580)].Value);
		}

		//==========================================================================================
		private static string FormatAttributes(Match match)
		{
			string value = match.Groups[StringTable.Get(48580)].Value ?? string.Empty;
			// The captured text is split into key/value pairs using two table separators, and each
			// pair is formatted with the same two-slot template as FormatNamedValue. The results
			// are then joined, so text with no pairs gives an empty string.
			IEnumerable<KeyValuePair<string, string>> pairs = KeyValueParser.Parse(value, StringTable.Get(104098), StringTable.Get(104105));
			return string.Join(StringTable.Get(3159), pairs.Select(pair => string.Format(StringTable.Get(133599), pair.Key, pair.Value)));
		}
	}
}
