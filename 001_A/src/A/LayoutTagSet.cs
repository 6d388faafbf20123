using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.Scripting;
using Android.Views;

namespace A
{
	// Layout Tag Set
	internal sealed class LayoutTagSet : IDisposable
	{
		private static readonly KeyValuePair<Regex, MatchEvaluator>[] replacements = new []
		{
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"\{res:(?<resource>\d+)\}"), ResourceReplacement),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"\{cci:(?<language>\d\d|--|zh-[a-zA-Z]+)\}"), CCIReplacement),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"\{css:(?<style>[^}]+)\}"), CSSReplacement),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"\{imple:(?<image>\d+)(:(?<imageTable>\d+))?\}"), ImageProxyReplacement),
			new KeyValuePair<Regex, MatchEvaluator>(new Regex(@"\{reps:(?<replacement>\d+)\}"), ReplacementProxyReplacement),
		};

		internal static readonly string EmptyLayoutTag = "<tag><layout /></tag>";
		internal static readonly Dictionary<int, TagSetDefinition> Cache = new Dictionary<int, TagSetDefinition>();
		private static readonly object Lock = new object();

		private List<ICLTIControlParent> _controlParents = new List<ICLTIControlParent>();
		private List<ForEachSet> _foreachs = new List<ForEachSet>();
		private Dictionary<string, ControlProxy> _proxies = new Dictionary<string, ControlProxy>(StringComparer.OrdinalIgnoreCase);
		private bool _mustNotifyDataChange = true;
		private int _boundContentHash = -1;
		private Style _style;

		#region Con-/Destructor

		public LayoutTagSet(CMSListContent content = null)
		{
			BoundObject = content;

		}

		#endregion

		public View VisualRoot { get; set; }

		public event Action Destroying;

		public CMSListContent BoundObject { get; private set; }

		public Style Style
		{
			get { return _style ?? Style.GetDefault(VisualRoot?.Context); }
			set { _style = value; }
		}

		/// <summary>
		///  "Foreach"-Tag sets associated with this instance.
		/// </summary>
		public List<ForEachSet> ForEachSets
		{
			get { return _foreachs; }
		}

		public Dictionary<string, ControlProxy> ControlProxies
		{
			get { return _proxies; }
		}

		public List<ICLTIControlParent> ControlParents
		{
			get { return _controlParents; }
		}

		public bool ShowLayout { get; set; }
		public ScriptEngine ScriptEngine { get; set; }

		~LayoutTagSet()
		{
			"~LayoutTagSet".WriteLine("Destructor()");
			Dispose(false);
		}

		/// <summary>
		/// Führt das angegebene Script-Event aus, sofern eine ScriptEngine vorhanden ist.
		/// </summary>
		public void ExecuteEvent(string eventName, string argument)
		{
			if (ScriptEngine != null)
				ScriptEngine.ExecuteEvent(eventName, argument, null, 0);
		}

		/// <summary>
		/// versucht, ein Control mit dem angegebenen Key im Tagset zu finden.
		/// Gibt null zurück wenn nicht vorhanden.
		/// </summary>
		/// <typeparam name="T">Typ des zu suchenden Controls</typeparam>
		/// <param name="Key">Schlüssel des Controls im Tagset</param>
		/// <returns>Das Control gecastet auf den angegebenen Typ, oder null</returns>
		internal T GetControlProxy<T>(string Key) where T : ControlProxy
		{
			if (_proxies.ContainsKey(Key))
				return (T)_proxies[Key];
			return null;
		}


		internal T GetControl<T>(string Key)
		{
			if (_proxies.TryGetValue(Key, out var cp))
			{
				try
				{
					return (T)(object)cp.View;
				}
				catch (InvalidCastException)
				{
					"Invalid TagSetKey '{0}'".WriteError(Key);
					return default(T);
				}
			}
			return default(T);
		}

		#region static functions

		// Convert Android Resource ID's from Windows-Repository-"DWXYY" style to Android "A.YY.XValue" style.
		internal static string ConvertWindowsToAndroidResources(string XmlInput)
		{
			string retval;
			if (ApplicationInstance.IsTablet)
			{
				// First, we check if there is a tablet layout. But we'll add that only if we are actually on a tablet.
				string temp = XmlInput;
				var ext = temp.LastIndexOf('.');
				if (ext > 0)
					temp = $"{temp.Substring(0, ext)}.tablet{temp.Substring(ext, temp.Length - ext)}";
				retval = TMSViewElementFlags.GetAndroidResourceID(temp);
				if (string.IsNullOrEmpty(retval))
					retval = TMSViewElementFlags.GetAndroidResourceID(XmlInput);
			}
			else
				retval = TMSViewElementFlags.GetAndroidResourceID(XmlInput);
			return retval;
		}

		public static TagSetDefinition GetCachedItem(string key)
		{
			var id = ConvertWindowsToAndroidResources(key);
			return !string.IsNullOrEmpty(id) ? GetOrCreateLayoutTagSet(id) : null;
		}

		public static TagSetDefinition GetOrCreateNewCachedItem(string key)
		{
			var lset = GetOrCreateLayoutTagSet(key);
			if (lset == null)
				lset = GetOrCreateLayoutTagSet(EmptyLayoutTag);
			return lset;
		}

		public static TagSetDefinition GetOrCreateLayoutTagSet(string key)
		{
			if (string.IsNullOrEmpty(key)) return null;
			var hash = key.GetHashCode();
			lock (Lock)
			{
				if (!ApplicationInstance.DesignerMode)
				{
					if (Cache.TryGetValue(hash, out var cached))
					{
						cached.BumpTimestamp();
						return cached;
					}
				}

				key = Regex.Replace(key, "<![^>]*>", "");
				key = key.Trim(' ', '\n', '\t', '\r');
				if (string.IsNullOrEmpty(key))
					return null;
				var convert = true;



				if (key.StartsWith("<resource name=\"@Resources.tagset\""))
				{
					var data = new StringDataStruct { Data = key };
					convert = false;
					Array.ForEach(replacements, data.Replace);
					key = $"<content>{data.Data.Replace("<resource", "<tagset").Replace("</resource", "</tagset")}</content>";


				}
				var xml = XmlVW.Parse(key);
				if (xml == null)
				{
					"TagSet Parse: nothing found.".WriteDebugLine();
					return null;
				}

				TagSetDefinition set;

				// Den Namen "content" für die Zentral-Node haben wir erst zwischen 2014/06 und 2014/07 eingeführt;
				// daher müssen wir die Titanium "alten" Resource Sets gesondert Parsen.
				if (convert)
				{
					var parser = new TagSetParserV2(xml);
					set = new TagSetDefinition(parser);


					if (!parser.IsInDesigner && ApplicationInstance.IsDebugMode)
					{
						// Falls wir nicht im Designer sind, und der Debuggermodus aktiv ist, triggern wir die Borders für die Layoutelemente
						set.ProcessForeach(FieldNames.extEditorBorders, FieldNames.extDebugModeBorders);
						set.ProcessForeach($"id={@"framelayout"}", $"let:border={@"1dp solid red"}");
						set.ProcessForeach($"id={@"_xflex1"}", DebugStyles.Borders["flex"]);
					}
					if (string.Equals(xml.Name.LocalName, "content", StringComparison.OrdinalIgnoreCase))
						set.Parse(xml.Elements().FirstOrDefault());
					else
						set.Parse(xml);
				}
				else
					set = new TagSetDefinition().ParseWES(xml.Elements(@"tagset").FirstOrDefault());

				Cache[hash] = set;
				return set;
			}
		}

		#endregion

		#region public functions

		/// <summary>
		/// Fügt einen Control-Proxy unter dem angegeben Key hinzu,
		/// damit ein Script während der Ausführung darauf zugreifen kann.
		/// </summary>
		/// <param name="Key">Schlüssel der für dieses Control verwendet werden soll. "target" in einem script Tag ...</param>
		/// <param name="ControlProxy">Das hinzuzufügende Control</param>
		public void AddControlProxy(string Key, ControlProxy ControlProxy)
		{
			_proxies[Key] = ControlProxy;

			if (ControlProxy.View is ICLTIControlParent)
				ControlParents.Add(ControlProxy.View as ICLTIControlParent);
		}

		public void AddForEachTagSet(ForEachSet rts)
		{
			_foreachs.Add(rts);
			if (BoundObject != null)
				rts.BindAndNotify(BoundObject);
		}

		/// <summary>
		/// When data for our view arrives, this method gets called. When we
		/// are bound to a row in a list (BoundObject != null), we bind directly.
		/// </summary>
		/// <param name="list">List of data</param>
		/// <param name="forceNotify">Force notification of all objects even if nothing changed.</param>
		public void BindAndNotify(object list, bool forceNotify = false)
		{
			// Wir überprüfen erst den dynamischen Datentyp und vergleichen dann 
			// sofern es sich um einen Datensatz handelt, den Inhalt.
			if (list != null && list is CMSListContent)
			{
				// Danach überprüfen wir, ob der alte inhalt genauso aussieht, wie der neue BoundObject.
				// Wenn nicht, setzen wir die Referenz-Variable neu.
				var oldHash = _boundContentHash;
				_boundContentHash = (list as CMSListContent).GetContentHash();
				if (BoundObject == list && oldHash == _boundContentHash)
					return;
			}

			// notify of a resource bind or a list content change.
			BoundObject = list as CMSListContent;

			// Sonderregel: Wenn es die erste Zuweisung ist und der Data-Contaxt
			// null ist, dann gibt es keinen Grund, überhaupt jemanden zu benachrichtigen.
			if (list == null && !_mustNotifyDataChange)
				return;

			_mustNotifyDataChange = false;
			foreach (var obj in _foreachs)
			{
				if (forceNotify)
					obj.ForceNotify(list);
				else
					obj.BindAndNotify(list);
			}
		}

		/// <summary>
		/// Wenn vorhanden, lässt den ersten
		/// Button mit einem Klick reagieren.
		/// </summary>
		public void CheckForFirstButton()
		{
			if (!ControlProxies.Any())
				return;
			// See if we have 1 button (button-tag).
			var cp = GetControlProxy<ButtonProxy>(FieldNames.extFirstButton) ??
					 GetControlProxy<ButtonProxy>(FieldNames.extSwitch) ??
					 GetControlProxy<ButtonProxy>(FieldNames.space);
			if (cp != null)
			{
				cp.Button.NotDestroyed(p => p.PerformClick());
				return;
			}
			// Falls nicht, aber nur genau ein Button gefunden wurde, klicken wir auch.
			var enumerable = ControlProxies.Values.Where(t => t is ButtonProxy);
			var count = enumerable.Count();
			switch (count)
			{
				case 1:
					var butt = enumerable.First() as ButtonProxy;
					butt.Button.NotDestroyed(p => p.PerformClick());
					break;
				case var _ when count > 1:
					"WARNING: Multiple Buttons in LayoutTagSet found and first Button is not marked as 'firstbutton'.".WriteWarning();
					break;
				default:
					"NOTE: NO Buttons in LayoutTagSet found.".WriteWarning();
					break;
			}
			
		}

		internal void RequestLayout()
		{
			if (VisualRoot == null)
				return;
			VisualRoot.RequestLayout();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		#region protected functions

		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				"LayoutTagSet".WriteLine("UnloadToplevel");
				DelayedActionProvider.Cancel(Destroying);
				LayoutTagSetsIndex.Cleanup(Destroying);
				Destroying = null;
				foreach (var item in ControlProxies)
				{
					item.Value.Destroy();
					if (item.Value.View is IDisposable)
						((IDisposable)item.Value.View).Dispose();
				}
				ControlProxies.Clear();
				ControlParents.Clear();
			}
		}

		#endregion

		#region private classes

		private sealed class StringDataStruct
		{
			public string Data;

			public void Replace(KeyValuePair<Regex, MatchEvaluator> pair)
			{
				Data = pair.Key.Replace(Data, pair.Value);
			}
		}

		#endregion

		#region private functions

		/// <summary>
		/// Löst die {res:}-Ressourcereferenzen im <resource>-Elementtext auf.
		/// </summary>
		/// <param name="match">Eine Überstreichung der Regex, mit dem die
		/// Ressourcereferenzen gefunden werden.</param>
		/// <returns>Den ersetzen String</returns>
		static string ResourceReplacement(Match match)
		{
			return $@"{"{"}resource:{match.Groups["resource"].Value}{"}"}";
		}

		/// <summary>
		/// Löst die {css:}-Ressourcereferenzen im <resource>-Elementtext auf.
		/// </summary>
		/// <param name="match">Eine Überstreichung der Regex, mit dem die
		/// Ressourcereferenzen gefunden werden.</param>
		static string CSSReplacement(Match match)
		{
			return $@"{"{"}css:{match.Groups["style"].Value}{"}"}";
		}

		/// <summary>
		/// Löst die {cci:}-Ressourcereferenzen im <resource>-Elementtext auf.
		/// </summary>
		/// <param name="match">Eine Überstreichung der Regex, mit dem die
		/// Ressourcereferenzen gefunden werden.</param>
		static string CCIReplacement(Match match)
		{
			return $"{{cci:{match.Groups["language"].Value}}}";
		}

		/// <summary>
		/// Löst die {imple:}-Ressourcereferenzen im <resource>-Elementtext auf.
		/// </summary>
		/// <param name="match">Eine Überstreichung der Regex, mit dem die
		/// Ressourcereferenzen gefunden werden.</param>
		static string ImageProxyReplacement(Match match)
		{
			return string.Format("{0}={1}", match.Groups["image"].Value, match.Groups["imageTable"].Value);
		}

		/// <summary>
		/// Löst die {reps:}-Ressourcereferenzen im <resource>-Elementtext auf.
		/// </summary>
		/// <param name="match">Eine Überstreichung der Regex, mit dem die
		/// Ressourcereferenzen gefunden werden.</param>
		static string ReplacementProxyReplacement(Match match)
		{
			var separator = ",";
			var value = match.Groups["replacement"].Value ?? string.Empty;
			var pairs = KeyValueList.Parse(value, ";", "=");
			return string.Join(separator, pairs.Select(pair => string.Format("{0}={1}", pair.Key, pair.Value)));
		}

		#endregion
	}
}
