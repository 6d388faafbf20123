using Android.Views;
using Pelvedor;
using Pelvedor.Scripting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace A
{
	/// <summary>
	/// Creates a tree from layout XML.
	/// Layout XML in Pelvedor CMS correspond to a content type.
	/// </summary>
	internal sealed class HPB : IDisposable
	{
		/// <summary>
		/// Raised when [reload visuals].
		/// </summary>
		public event Action ReloadVisuals;
		/// <summary>
		/// Gets the visual root.
		/// </summary>
		/// <value>The visual root.</value>
		public View VisualRoot { get; set; }
		public CMSListContent BoundObject { get; private set; }
		public Style Style
		{
			get
			{
				// Without an explicit style, one is derived from the root view's context, which
				// may be null while no view is attached.
				return this.mStyle ?? Style.Q(this.VisualRoot?.Context);
			}
			set { this.mStyle = value; }
		}

		#region Ctor

		public HPB (CMSListContent o = null) { BoundObject = o; }

		#endregion Ctor
		#region Destructor
		~HPB ()
		{
			PJB.W(KOZ.Z(190008), KOZ.Z(247214), new object[0]);
			// The finalizer passes false, so controls and forms are released only by an explicit
			// Dispose.
			Dispose (false);
		}
		#endregion Destructor

		#region Public Properties

		public List<VHB> BoundLayouts => this.mBoundLayouts;

		public Dictionary<string, ControlProxy> Controls => this.mControls;

		public List<SS> Forms => this.mForm;

		public bool ShowLayout
		{
			get
			{
				return this.mShowLayout;
			}
			set
			{
				this.mShowLayout = value;
			}
		}

		public ScriptEngine ScriptEngine
		{
			get
			{
				return this.mJavascriptCore;
			}
			set
			{
				this.mJavascriptCore = value;
			}
		}
		#endregion Public Methods
		#region Constants

		private static readonly KeyValuePair<Regex, MatchEvaluator> [] Layouts =
		{
			new KeyValuePair<Regex, MatchEvaluator> (new Regex (KOZ.Z(248075)), button => { return string.Format (KOZ.Z(247967), button.Groups[KOZ.Z(136694)].Value); }),
			new KeyValuePair<Regex, MatchEvaluator> (new Regex (KOZ.Z(248130)), image => { return string.Format (KOZ.Z(247984), image.Groups[KOZ.Z(136694)].Value); }),
			new KeyValuePair<Regex, MatchEvaluator> (new Regex (KOZ.Z(248195)), label => { return string.Format (KOZ.Z(248015), label.Groups[KOZ.Z(136694)].Value); }),
			new KeyValuePair<Regex, MatchEvaluator> (new Regex (KOZ.Z(248252)), textbox => { return string.Format (KOZ.Z(248056), textbox.Groups[KOZ.Z(246204)].Value, textbox.Groups[KOZ.Z(136694)].Value); }),
			new KeyValuePair<Regex, MatchEvaluator> (new Regex (KOZ.Z(248329)), checkbox => {
				// A null group value is replaced with an empty string before the key/value list is
				// parsed.
				var keyvaluelist = KJB.Z(checkbox.Groups[KOZ.Z(136694)].Value ?? string.Empty, KOZ.Z(88962), KOZ.Z(88969)).Select (x => string.Format (KOZ.Z(248056), x.Key, x.Value));
				return string.Join (KOZ.Z(140559), keyvaluelist);
			}),
		};

		internal static string StyleFileName = KOZ.Z(248376);

		/// <summary>
		/// The cached layouts.
		/// </summary>
		internal static Dictionary<int, NHB> CachedLayouts = new Dictionary<int, NHB> ();

		/// <summary>
		/// The layout lock.
		/// </summary>
		private static object LayoutLock = new object ();

		#endregion Constants

		#region Private Fields

		/// <summary>
		/// The manual controls.
		/// </summary>
		private Dictionary<string, ControlProxy> mControls = new Dictionary<string, ControlProxy> (StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The data.
		/// </summary>
		private List<SS> mForm = new List<SS> ();

		/// <summary>
		/// The layouts.
		/// </summary>
		private List<VHB> mBoundLayouts = new List<VHB> ();

		/// <summary>
		/// Indicates whether this is the first time.
		/// </summary>
		private bool mFirstTime = true;

		private int mLastHash = -1;

		/// <summary>
		/// The style.
		/// </summary>
		private Style mStyle;

		/// <summary>
		/// The javascript core.
		/// </summary>
		private ScriptEngine mJavascriptCore;

		/// <summary>
		/// Indicates whether the layout should be shown
		/// </summary>
		bool mShowLayout;

		#endregion Private Fields

		#region Public Methods

		/// <summary>
		/// Fires the event.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="args">Arguments.</param>
		public void FireEvent (string name, string args)
		{
			if (ScriptEngine != null)
				ScriptEngine.ExecuteEvent (name, args, null, 0);
		}

		/// <summary>
		/// Gets the control with generic type.
		/// </summary>
		/// <returns>The control.</returns>
		/// <param name="key">Key.</param>
		/// <typeparam name="C">The 1st type parameter.</typeparam>
		internal C Control<C> (string key) where C : ControlProxy
		{
			if (Controls.ContainsKey (key))
			{
				return (C)Controls [key];
			}

			return null;
		}

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <returns>The view.</returns>
		/// <param name="key">Key.</param>
		/// <typeparam name="C">The 1st type parameter.</typeparam>
		internal C GetView<C> (string key)
		{
			if (Controls.TryGetValue (key, out var c))
			{
				try
				{
					// Casting through object allows any C to be requested; a view of the wrong
					// type is logged and yields default instead of throwing.
					return (C)(object)c.View;
				}
				catch (InvalidCastException)
				{
					PJB.BC (KOZ.Z(247267), key);
					return default(C);
				}
			}

			return default(C);
		}

		internal static string LayoutForLists (string contenttypeLayoutName)
		{
			string layoutName;
			// On tablets the variant name is made by inserting a marker before the last dot, and
			// the plain name is used if no layout resolves for it.
			if (ESB.IsTablet)
			{
				var tmp = contenttypeLayoutName;
				var idx = tmp.LastIndexOf ('.');
				// A dot at index 0 is ignored, so a name that only starts with a dot gets no
				// tablet variant.
				if (idx > 0)
				{
					tmp = $"{tmp.Substring (0, idx)}{KOZ.Z(188470)}{tmp.Substring (idx, tmp.Length - idx)}";
				}

				layoutName = ZHB.aml (tmp);
				if (string.IsNullOrEmpty (layoutName))
				{
					layoutName = ZHB.aml (contenttypeLayoutName);
				}
			}
			else
			{
				layoutName = ZHB.aml (contenttypeLayoutName);
			}

			return layoutName;
		}

		/// <summary>
		/// Layout for the specified content type.
		/// </summary>
		/// <param name="contenttype">Content type.</param>
		public static NHB LayoutForContentType (string contenttype)
		{
			// Especially for List layouts with reference contenttypes
			var layoutName = LayoutForLists (contenttype);
			if (!string.IsNullOrEmpty (layoutName))
			{
				return LoadLayout (layoutName);
			}

			return null;
		}

		/// <summary>
		/// Layout the specified name, falling back to the default layout.
		/// </summary>
		/// <param name="layout">Layout.</param>
		public static NHB LayoutOrDefault (string layout)
		{
			NHB result;
			// Falls back to the style layout when the name is empty or the markup does not parse.
			if ((result = LoadLayout (layout)) == null)
			{
				result = LoadLayout (StyleFileName);
			}

			return result;
		}

		/// <summary>
		/// Layout the specified name.
		/// </summary>
		/// <param name="layout">Layout.</param>
		public static NHB LoadLayout(string layout)
		{
			if (string.IsNullOrEmpty (layout))
				return null;

			lock (LayoutLock)
			{
				// The cache is keyed by the hash of the raw markup text, before comment removal
				// and trimming, so two texts that differ only in comments or whitespace get
				// separate entries, and two texts with colliding hashes share one entry.
				var hc = layout.GetHashCode ();
				// When ESB.JC is set the cache is never read, but the freshly parsed layout still
				// overwrites the entry for this hash below.
				if (!ESB.JC)
				{
					//first, try to get from cache
					if (CachedLayouts.TryGetValue (hc, out var cached))
					{
						cached.NC ();
						return cached;
					}
				}

				//remove comments
				layout = Regex.Replace (layout, KOZ.Z(247336), KOZ.Z(140836));

				//trim empty lines
				layout = layout.Trim (new char [] { ' ', '\n', '\t', '\r' });
				if (string.IsNullOrEmpty (layout))
				{
					return null;
				}

				// Stays true for full markup; it is cleared only for shorthand markup, which is
				// parsed through the DC path instead of the OHB path.
				var temp = true;
				if (layout.StartsWith (KOZ.Z(247365)))
				{
					var zp = new Replacement ();
					temp = false;
					zp.Text = layout;
					// The shorthand rules run in array order, each on the output of the previous
					// one, so reordering them can change how overlapping tags expand.
					Array.ForEach (Layouts, zp.Apply);

					layout = string.Concat (KOZ.Z(247374), zp.Text.Replace (KOZ.Z(247429), KOZ.Z(247440)).Replace (KOZ.Z(247453), KOZ.Z(247466)), KOZ.Z(247481));
				}

				var xel = OIB.C (layout);
				if (xel == null)
				{
					PJB.R (KOZ.Z(247504));
					return null;
				}

				NHB gq;
				if (temp)
				{
					var wi = new OHB (xel);
					gq = new NHB (wi);


					if (!wi.H && ESB.SC)
					{
						gq.OC (KOZ.Z(85640), KOZ.Z(85427));
						gq.OC (KOZ.Z(247533), KOZ.Z(247550));
						gq.OC (KOZ.Z(136694), UGB.Y[KOZ.Z(247555)]);
					}
					else if (string.Equals (xel.Name.LocalName, KOZ.Z(247707), StringComparison.OrdinalIgnoreCase))
						gq.anj (xel.Elements ().FirstOrDefault ());
					else
						gq.anj (xel);
				}
				else
				{
					gq = new NHB ().DC (xel.Elements (KOZ.Z(146996)).FirstOrDefault ());
				}

				//try to save in cache.
				CachedLayouts [hc] = gq;

				return gq;
			}
		}

		/// <summary>
		/// Adds the control.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="vw">Vw.</param>
		public void AddControl (string id, ControlProxy vw)
		{
			// The dictionary ignores case, so ids differing only in case replace each other, while
			// the form list keeps every SS added, duplicates included.
			Controls [id] = vw;

			if (vw.View is SS)
			{
				Forms.Add (vw.View as SS);
			}
		}

		public void AddBoundLayout (VHB like)
		{
			BoundLayouts.Add (like);
			// A layout added after a bind gets the current object at once, so the order of adding
			// and binding does not matter.
			if (BoundObject != null)
				like.Q (BoundObject);
		}

		/// <summary>
		/// Binds the layout to a Pelvedor.CMSListContent object.
		/// </summary>
		/// <param name="o">O.</param>
		public void Bind(object o, bool preloading = false)
		{
			if (o != null)
			{
				if (o is CMSListContent)
				{
					var cli = this.mLastHash;
					// The hash is stored before the comparison, so a skipped call still records
					// the latest hash for the next one.
					this.mLastHash = (o as CMSListContent).GetContentHash ();

					// Rebinding is skipped only when the same instance is passed again with an
					// unchanged content hash; an equal but distinct object still rebinds.
					if ((object)this.BoundObject == o && cli == this.mLastHash)
						return;
				}
			}

			// Non-CMSListContent arguments clear BoundObject, yet they are still passed to every
			// bound layout below.
			BoundObject = o as CMSListContent;
			// A null bind is forwarded to the bound layouts only on the very first call; after
			// that it just clears BoundObject.
			if (o == null && !this.mFirstTime)
				return;

			this.mFirstTime = false;
			foreach (var like in BoundLayouts)
			{
				if (preloading)
				{
					like.T (o);
				}
				else
					like.Q (o);
			}
		}

		public void PerformDefaultAction()
		{
			if (this.Controls.Count () == 0)
				return;

			// is there a OK button?
			var btn = Control<ButtonProxy> (KOZ.Z(247720))
								?? Control<ButtonProxy> (KOZ.Z(162130))
								?? Control<ButtonProxy> (KOZ.Z(181341));

			if (btn != null)
			{
				btn.Button.NotDestroyed (b => b.PerformClick ());
				return;
			}

			// Without a named button, a click is performed only when exactly one button exists;
			// zero or several buttons only log a message.
			var num = this.Controls.Values.Where (control => control is ButtonProxy);
			var count = num.Count ();
			if (count == 1)
			{
				(num.First () as ButtonProxy).Button.NotDestroyed (b => b.PerformClick ());
			}
			else if (count > 1)
			{
				PJB.FC (KOZ.Z(247739));
			}
			else
			{
				PJB.FC (KOZ.Z(247854));
			}
		}

		internal void RequestLayout ()
		{
			if (this.VisualRoot == null)
				return;

			this.VisualRoot.RequestLayout ();
		}

		#endregion Public Methods

		#region Dispose

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose ()
		{
			this.Dispose (true);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="T:A.HPB"/> object.
		/// This is a good time to dispose of descendants control so that if the object
		/// is being Garbage Collected, we don't receive additional callbacks.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
		protected void Dispose (bool disposing)
		{
			if (disposing)
			{
				PJB.W (KOZ.Z(247899), KOZ.Z(247916), new object[0]);
				WZC.C (this.ReloadVisuals);
				QDB.Q (this.ReloadVisuals);

				// The event is cleared after being handed to WZC and QDB so that no further reload
				// callbacks reach a disposed instance.
				this.ReloadVisuals = null;

				// Each control is destroyed before its view is disposed, and both collections are
				// cleared only after the loop so enumeration is not disturbed.
				foreach (var like in this.Controls)
				{
					like.Value.Destroy ();
					if (like.Value.View is IDisposable vw)
						vw.Dispose ();
				}

				this.Controls.Clear ();
				this.Forms.Clear ();
			}
		}

		#endregion Dispose

		#region Nested classes
		private sealed class Replacement
		{
			public string Text;

			public void Apply (KeyValuePair<Regex, MatchEvaluator> rule)
			{
				this.Text = rule.Key.Replace (this.Text, rule.Value);
			}
		}
		#endregion Nested classes
	}
}
