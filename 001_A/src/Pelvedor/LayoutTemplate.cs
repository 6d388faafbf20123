/*
 * Parses layout markup into LayoutDefinition objects and keeps one shared cache of them. Plain XML
 * and HTML-style div markup are accepted; the div markup is rewritten into XML first. Each
 * instance holds the runtime state of one built layout: named control proxies, input controls,
 * data bindings and an optional script engine. Builders register controls and bindings, DataBind
 * re-runs every binding when the bound content changes, Submit clicks a likely submit button, and
 * Dispose destroys the controls and empties the lists. Static parsing is serialized by one lock
 * that guards the shared cache.
 */
#define LOG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor.Scripting;
using MitaDex;
using Pelvedor.Expressions;
using System.Linq;

namespace Pelvedor
{
	partial class LayoutTemplate: IDisposable
	{
		/// <summary>
		/// The rewrites run in array order. The specific data-type, data-alignment and data-field
		/// rules come before the generic data-* rule, so they are rewritten before it can match
		/// them. For example, data-field="title" becomes value="{data:title}", and data-foo="x"
		/// becomes foo="x". A style attribute is expanded into one attribute for each pair that
		/// PropertyBag.From yields.
		/// </summary>
		static readonly KeyValuePair<Regex, MatchEvaluator>[] Html2Xml = {
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"data-type=""(?<value>[^""]*)"""), match => string.Format(@"ui=""{0}""", match.Groups["value"].Value)),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"data-alignment=""(?<value>[^""]*)"""), match => string.Format(@"direction=""{0}""", match.Groups["value"].Value)),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"data-field=""(?<value>[^""]*)"""), match => string.Format(@"value=""{{data:{0}}}""", match.Groups["value"].Value)),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"data-(?<field>[^=]*)=""(?<value>[^""]*)"""), match => string.Format(@"{0}=""{1}""", match.Groups["field"].Value, match.Groups["value"].Value)),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"style=""(?<value>[^""]*)"""), match => string.Join(" ", PropertyBag.From(match.Groups["value"].Value ?? string.Empty, ";\n\r", "=:").Select(kvp => string.Format(@"{0}=""{1}""", kvp.Key, kvp.Value)))),
		};

		public LayoutTemplate(CMSListContent activeItem = null)
		{
			this.BoundObject = activeItem;
		}

		~LayoutTemplate()
		{
			// The finalizer passes false, so only this log runs; all cleanup in Dispose(bool) is
			// under the disposing branch.
			Log.DebugWithCategory("Layout", "Finalizing layout template");
			Dispose (false);
		}

		/// <summary>
		/// Names are case-insensitive, so "BtnSubmit" and "btnsubmit" refer to the same entry.
		/// </summary>
		Dictionary<string, ControlProxy> controls = new Dictionary<string, ControlProxy>(StringComparer.OrdinalIgnoreCase);
		List<IInputControl> inputControls = new List<IInputControl>();
		List<Assignment> bindings = new List<Assignment>();

		public View VisualRoot { get; set; }
		public event Action OnDispose;

		public CMSListContent BoundObject { get; private set; }

		public Style Style {
			// Without an explicit style, the style is fetched from the visual root's context. That
			// context is null before VisualRoot is set.
			get { return _style ?? Pelvedor.Style.FetchByContext(VisualRoot?.Context); }
			set { _style = value; }
		}
		public List<Assignment> Bindings { get { return bindings; } }
		public Dictionary<string, ControlProxy> Controls { get { return controls; }  }
		public List<IInputControl> InputControls { get { return inputControls; } }
		public bool ShowLayout { get; set; }

		public void ExecuteEvent(string name, string eventName)
		{
			if (Script != null)
				Script.ExecuteEvent(name, eventName, null, 0);
		}

		internal TProxy FindProxy<TProxy>(string proxyName) where TProxy : ControlProxy
		{
			// Returns default for an unknown name. A proxy of another type fails the direct cast
			// here, unlike in FindControl.
			if (this.Controls.ContainsKey (proxyName))
				return (TProxy)this.Controls [proxyName];

			return default(TProxy);
		}

		internal T FindControl<T> (string name)
		{
			if (this.Controls.TryGetValue (name, out var controlProxy)) {
				try {
					// Casts the proxy's view, not the proxy itself. A mismatched view type is
					// logged and yields default.
					return (T)controlProxy.View;
				} catch (InvalidCastException) {
					Log.Info($"Control '{name}' has an invalid type.");
					return default (T);
				}
			}
			return default (T);
		}

		private ScriptEngine script;
		/// <summary>
		/// Lets the very first DataBind run its bindings even with null data; later null binds
		/// return early.
		/// </summary>
		private bool firstTime = true;
		private int contentHash = -1;
		private Style _style;

		internal static string EmptyDefinition = @"<?xml version=""1.0"" encoding=""utf-8""?><layout version=""1""><container direction=""V"" height=""44""></container></layout>";
		/// <summary>
		/// Keyed by the hash code of the raw xml string, shared by all instances, and accessed only
		/// under _xmlParseLock.
		/// </summary>
		internal static Dictionary<int, LayoutDefinition> _cache = new Dictionary<int, LayoutDefinition>();
		static object _xmlParseLock = new object();

		internal static string LoadTemplateFromFile(string fileName)
		{
			string templateXml;
			// On tablets, "home.xml" is first tried as "home_Tablet.xml". The plain file is used
			// when the tablet text is null or empty. Both reads are remembered in
			// LayoutManager.Current.Files.
			if (AppData.IsTablet)
			{
				var tabletFile = fileName;
				int idx = tabletFile.LastIndexOf ('.');
				// With no dot, or only a leading dot, tabletFile stays equal to fileName.
				if (idx > 0) tabletFile = tabletFile.Substring (0, idx) + "_Tablet" + tabletFile.Substring (idx, tabletFile.Length - idx);

				if (!LayoutManager.Current.Files.ContainsKey(tabletFile))
					LayoutManager.Current.Files[tabletFile] = FileManager.ReadResourceAsString(tabletFile);
				templateXml = LayoutManager.Current.Files[tabletFile];

				if (string.IsNullOrEmpty(templateXml))
				{
					if (!LayoutManager.Current.Files.ContainsKey(fileName))
						LayoutManager.Current.Files[fileName] = FileManager.ReadResourceAsString(fileName);
					templateXml = LayoutManager.Current.Files[fileName];
				}
			}
			else
			{
				if (!LayoutManager.Current.Files.ContainsKey(fileName))
					LayoutManager.Current.Files[fileName] = FileManager.ReadResourceAsString(fileName);
				templateXml = FileManager.ReadResourceAsString(fileName);
			}
			return templateXml;
		}

		public static LayoutDefinition LoadFromFile(string fileName)
		{
			string templateXml = LoadTemplateFromFile(fileName);
			if (!string.IsNullOrEmpty(templateXml))
				return LoadFrom(templateXml);
			return null;
		}

		public static LayoutDefinition LoadDefinition(string xml)
		{
			// Falls back to the built-in empty definition, one vertical container 44 high, when
			// xml is empty or fails to parse.
			return LoadFrom(xml) ?? LoadFrom(EmptyDefinition);
		}

		public static LayoutDefinition LoadFrom (string xml)
		{
			if (string.IsNullOrEmpty(xml))
				return null;
			
			lock (_xmlParseLock)
			{
				// The key is computed before comments are stripped, so texts that differ only in
				// comments are cached separately.
				int key = xml.GetHashCode ();
				LayoutDefinition value;
				if (!AppData.IsHosted && _cache.TryGetValue (key, out value))
				{
					// Edge-case: a layout sometimes has variable components (eg. the appname)
					// To make sure this keeps working, we reset the AppItemContext
					value.ResetAppItemContext();
					return value;
				}


				// (?s) lets '.' match newlines so multi-line comments are removed. The lazy .*?
				// stops each match at the first "-->".
				xml = Regex.Replace (xml, @"(?s)<!--.*?-->", "");
				xml = xml.Trim(new [] { ' ', '\n', '\t', '\r' });
				if (string.IsNullOrEmpty(xml))
					return null;

				bool isHtml = false;
				// HTML is detected only by a leading "<div", in any case, after trimming.
				if (xml.StartsWith(@"<div", StringComparison.OrdinalIgnoreCase))
				{
					Log.TraceWithCategory("UI", "Html based layout definition");
					isHtml = true;
					string content = xml;
					Array.ForEach(Html2Xml, replacer => content = replacer.Key.Replace(content, replacer.Value));
					xml = @"<template name='generated'>" + content.Replace("<div ", "<cell ").Replace("</div>", "</cell>") + "</template>";
				}


				var xelement = XmlParser.Parse (xml, (err, elm) => Log.Info($@"Xml error: {elm}"));
				if (xelement == null)
				{
					Log.Warning("Invalid layout");
					return null;
				}

				LayoutDefinition definition;
				// Huge backwards compatibility bag, turning the old layout xml definitions into a new one.
				if (isHtml)
				{
					// An HTML definition is built from the first cell element inside the generated
					// template wrapper.
					definition = new LayoutDefinition().From(xelement.Elements("cell").FirstOrDefault());
				}
				else
				{
					var settings = new LayoutDefinitionSettings(xelement);

					definition = new LayoutDefinition(settings);

					// An unknown version in the previewer replaces the whole layout with one label
					// that asks for an update.
					if (!settings.IsKnownVersion && AppData.IsPreviewer)
					{
						definition.SetValue("ui", "label");
						definition.SetValue("fontsize", "17");
						definition.SetValue("value", L.S["This screen could not be read, please update your version of the previewer."]);
					}
					else if (string.Equals(xelement.Name.LocalName, "layout", StringComparison.OrdinalIgnoreCase))
					{
						// A "layout" root is a wrapper, so its first child element holds the
						// actual definition; any other root is parsed directly.
						definition.FromNewStyle(xelement.Elements().FirstOrDefault());
					}
					else
					{
						definition.FromNewStyle(xelement);
					}
				}
				_cache[key] = definition;
				return definition;
			}
		}

		public void RegisterControl(string name, ControlProxy control)
		{
			// A repeated name replaces the proxy in Controls, while InputControls gains one more
			// entry on every call.
			Controls[name] = control;

			if (control.View is IInputControl)
				InputControls.Add(control.View as IInputControl);
		}

		public void RegisterBinding(Assignment binding)
		{
			// When data is already bound, a newly registered binding runs at once, so late
			// controls show the current item.
			Bindings.Add(binding);

			// Execute once when we have bound a control
			if (BoundObject != null)
				binding.Execute(BoundObject);
		}

		public void DataBind(object data, bool measureCellSizeMode = false)
		{
			// Rebinding is skipped only when the same content object comes back with an unchanged
			// content hash. Other data types always rebind and leave BoundObject null.
			if (data != null && data is CMSListContent)
			{
				var oldHash = contentHash;
				contentHash = (data as CMSListContent).GetContentHash();
				if (BoundObject == (data as CMSListContent) && oldHash == contentHash)
					return;
			}

			BoundObject = data as CMSListContent;

			// BoundObject is already null at this point. A null bind runs the bindings only if no
			// earlier DataBind has run.
			if (data == null && !firstTime)
				return;

			firstTime = false;

			// In measure mode each binding runs through ExecuteForMeasureMode instead of Execute.
			foreach (var binding in Bindings)
			{
				if (measureCellSizeMode)
					binding.ExecuteForMeasureMode(data);
				else
					binding.Execute(data);
			}
		}

		public ScriptEngine Script {
			get { return this.script; }
			set { this.script = value; }
		}

		public void Submit ()
		{
			// Buttons are tried in this order: btnSubmit, btnLogin, btnRegister. Failing those,
			// the layout's only button is clicked; with several buttons or none, the call just
			// logs.
			if (Controls.Count () == 0)
				return;

			// Try to find an "usual" submit button
			var btnSubmit = FindProxy<ButtonProxy>("btnSubmit") 
							?? FindProxy<ButtonProxy>("btnLogin")
							?? FindProxy<ButtonProxy>("btnRegister");
			if (btnSubmit != null)
			{
				btnSubmit.Button.NotDestroyed(b => b.PerformClick());
			}
			else
			{
				// If not, try to find if there's one button
				var allButtons = Controls.Values.Where(c => c is ButtonProxy);
				var buttonCount = allButtons.Count();
				if (buttonCount == 1)
				{
					(allButtons.First() as ButtonProxy).Button.NotDestroyed(b => b.PerformClick());
				}
				else if(buttonCount > 1){
					Log.Debug("Multiple buttons found...don't know which one to click...");							
				}
				else
				{
					Log.Debug("No submit button found");
				}
			}
		}

		internal void SetNeedsLayout ()
		{
			// Layout requests made before a visual root exists are dropped.
			if (VisualRoot == null)
				return;
			
			VisualRoot.RequestLayout ();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Log.DebugWithCategory("Template", "Disposing layout template");
				// OnDispose is raised first, then unwired and nulled, so subscribers run once and
				// are not kept alive.
				SystemExtensions.Dispatch(this.OnDispose);
				DataExtensions.Unwire(this.OnDispose);
				this.OnDispose = null;

				// Each control is destroyed and its view disposed when it implements IDisposable;
				// then both collections are emptied.
				foreach (var control in this.Controls)
				{
					control.Value.Destroy();
					(control.Value.View as IDisposable)?.Dispose();
				}
				this.Controls.Clear();
				this.Bindings.Clear();
			}
		}
	}
}
