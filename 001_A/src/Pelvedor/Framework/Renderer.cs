using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using System.Collections.Concurrent;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Layouts;
using Pelvedor.Scripting;
using Com.Pelvedor.Appcreator.Droid;

namespace Pelvedor.Framework
{
	/// <summary>
	/// Turns stored layout documents into Layout objects, keeps the control proxies of one rendered
	/// screen, and pushes the bound list content to its transformers.
	/// </summary>
	internal sealed class Renderer : IDisposable
	{
		private static readonly KeyValuePair<Regex, MatchEvaluator>[] ResourceTags;
		internal static String MainDocument;
		
		private Dictionary<string, ControlProxy> _proxies = new Dictionary<string, ControlProxy>(StringComparer.OrdinalIgnoreCase);
		private List<VisualElement> _elements = new List<VisualElement>();
		private List<Transformer> _transformers = new List<Transformer>();
		private Action _updateBinding;
        /// <summary>
        /// Shared by all renderers and keyed by the string hash of the document text, so two
        /// different texts with the same hash share one cached layout.
        /// </summary>
        internal static Dictionary<int, Layout> _layouts;
		/// <summary>
		/// Every read and write of the layout cache happens inside this lock.
		/// </summary>
		private static object _lock;

		/// <summary>
		/// The visual root of this document. This would typically be the toplevel
		/// Android.View.View object.
		///
		/// Be careful with this, because some controls might not have been realized yet.
		/// For instance: you may try to resolve a button by id, but the toplevel
		/// control is a "CustomView", which renders the actual Visual Tree when it's
		/// placed in a ViewController.
		/// </summary>
		/// <value>The visual root.</value>
		public global::Android.Views.View VisualRoot { get; set; }

		public event Action BindingUpdated
		{
			add
			{
				// Lock-free add: the combined delegate is written only if no other thread replaced
				// the field meanwhile; otherwise the loop retries with the newer value.
				var click = _updateBinding;
				Action comparand;
				do
				{
					comparand = click;
					Action newValue = (Action)Delegate.Combine(comparand, value);
					click = Interlocked.CompareExchange(ref _updateBinding, newValue, comparand);
				} while (click != comparand);
			}
			remove
			{
				// Same compare-and-swap retry as the add accessor, so concurrent removes and adds
				// never lose a handler.
				var click = _updateBinding;
				Action comparand;
				do
				{
					comparand = click;
					Action newValue = (Action)Delegate.Remove(comparand, value);
					click = Interlocked.CompareExchange(ref _updateBinding, newValue, comparand);
				} while (click != comparand);
			}
		}

		private Pelvedor.CMSListContent _boundObject;
		public Pelvedor.CMSListContent BoundObject 
		{ 
			get 
			{ 
				return _boundObject;
			}
			private set
			{
				_boundObject = value;
			}
		}

		private Style _style;
		public Style Style 
		{ 
			get
			{ 
				// Without an explicit style this falls back to the shared instance for the root's
				// context, which gets a null context before VisualRoot is set.
				return _style ?? Style.GetInstance(VisualRoot?.Context);
			}
			set
			{
				_style = value;
			}
		}

		public List<VisualElement> Elements 
		{ 
			get
			{ 
				return _elements;
			}
		}

		public Dictionary<string, ControlProxy> Proxies 
		{
			get
			{ 
				return _proxies;
			}
		}

		public List<Transformer> Transformers 
		{
			get
			{ 
				return _transformers;
			}
		}

        private bool _showLayout;
	    public bool ShowLayout
	    {
           get
	       {
               return _showLayout;
	       }
	       set
	       {
               _showLayout = value;
	       }
	    }
		public ScriptEngine ScriptEngine { get; set; }
		bool _firstCall = true;

		public Renderer(Pelvedor.CMSListContent boundObject = null)
		{
			BoundObject = boundObject;
		}
		
		static Renderer()
		{
			// Applied in this order to native layouts only; each rule sees the output of the ones
			// before it.
			ResourceTags = new[]
			{
				new KeyValuePair<Regex, MatchEvaluator>(
					new Regex(@"\$(?!.*color)([@a-zA-Z]+.?[A-z]+)"),
					match =>
						String.Format("@drawable/{0}",
						              match.Groups[Constants.KEY_WORD].Value)),
				new KeyValuePair<Regex, MatchEvaluator>(
					new Regex(@"(\$)(.*color)([@a-zA-Z]+.?[A-z]+)"),
					match =>
						String.Format("@color/{0}",
						              match.Groups[Constants.KEY_WORD].Value)),
				new KeyValuePair<Regex, MatchEvaluator>(
					new Regex(@"(R|r)([@a-zA-Z]+.?[A-z]+)"),
					match =>
						String.Format("@drawable/{0}",
						              match.Groups[Constants.KEY_WORD].Value)),
				new KeyValuePair<Regex, MatchEvaluator>(
					new Regex(@"(R)(\.)(C|c)(O|o)(L|l)(O|o)(R|r)(S|s)(\.)([\w]+)"),
					match =>
						String.Format("{0}: {1}",
						              match.Groups[Constants.MAX_LINES_GROUP].Value,
						              match.Groups[Constants.KEY_WORD].Value)),
				new KeyValuePair<Regex, MatchEvaluator>(
					new Regex(@"(\$etr\.)((?!\.)[\w@\\/])+"),
					match => string.Join("; ",
                            StyleSettings.Parse(match.Groups[Constants.KEY_WORD].Value ?? string.Empty,
                                                Constants.CELL_PADDING_START_TAG, Constants.CELL_PADDING_END_TAG)
                                         .Select(kvp => string.Format("{0}: {1}", kvp.Key, kvp.Value))))
			};
			// Name of the document GetDefaultLayout falls back to when the requested text gives no
			// layout.
			Renderer.MainDocument = "main";

		    _layouts = new Dictionary<int, Layout>();
		    _lock = new object();
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="Renderer"/> class.
		/// </summary>
		~Renderer()
		{	
			// Only the managed cleanup is guarded by the flag, so the finalizer path releases
			// nothing.
			Dispose(false);
		}

		/// <summary>
		/// Emit an event with the specified name and event argument
		/// </summary>
		/// <param name="name">Name of the event. For instance: "AddFriends"</param>
		/// <param name="arg">Argument of the event. Usually this is a comma-seperated string</param>
		public void Emit(string name, string arg)
		{
			if (ScriptEngine != null)
				ScriptEngine.ExecuteEvent(name, arg, null, 0);
		}

		/// <summary>
		/// Returns a proxy control, bound to the provided control
		/// by the specified id.
		/// </summary>
		/// <returns>The <see cref="Pelvedor.Scripting.ControlProxy"/>.</returns>
		/// <param name="id">Identifier.</param>
		/// <typeparam name="TType">The type of the requested control.</typeparam>
		internal TType Control<TType>(string id) where TType : ControlProxy
		{
			// Throws InvalidCastException if the stored proxy is not a TType; a missing id gives
			// null.
			if (Proxies.ContainsKey(id))
				return (TType)Proxies[id];
			else
				return null;
		}

		/// <summary>
		/// Control the specified id.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <typeparam name="TType">The type of the requested control.</typeparam>
		internal TType GetWidget<TType>(string id) 
		{
			ControlProxy proxy;
			if (Proxies.TryGetValue(id, out proxy))
            {
                try
                {
                    // Casting through object lets any TType be requested; a mismatch is logged and
                    // yields the default value instead of throwing.
                    return (TType)(object)proxy.View;
                }
                catch (InvalidCastException)
                {
                    XLogger.Info("Could not cast control \"{0}\"", id);
                    return default(TType);
                }
            }
			else
				return default(TType);
		}
		
		internal static string FixupAndroidResource(string resource)
		{
			string id;
			// On tablets a ".tablet" variant is tried first: "home.xml" becomes "home.tablet.xml".
			// A name whose only dot is at position 0, or with no dot, is looked up unchanged.
			if(Metrics.IsTablet)
			{
				string tabletid = resource;
				var pos = tabletid.LastIndexOf('.');
				if (pos > 0)
				{
					tabletid = string.Concat(tabletid.Substring(0,pos), ".tablet", tabletid.Substring(pos, tabletid.Length - pos));
				}
				id = Pelvedor.Compatibility.Xam.LookupResource(tabletid);
				if(String.IsNullOrEmpty(id))
				{
					// fallback
					id = Pelvedor.Compatibility.Xam.LookupResource(resource);
				}
			}
			else
			{
				id = Pelvedor.Compatibility.Xam.LookupResource(resource);
			}
			return id;
		}

		/// <summary>
		/// Resolves the presentation by name.
		/// </summary>
		/// <returns>The presentation.</returns>
		/// <param name="name">Name.</param>
		public static Layout GetLayout(string name)
		{
			var resource = Pelvedor.Framework.Renderer.FixupAndroidResource(name);
	        if (!string.IsNullOrEmpty(resource))
	            return ResolveDocument(resource);

            return null;
		}

	    /// <summary>
	    /// Resolves the given document, falling back to the default layout for the current application.
	    /// </summary>
	    /// <returns>The resolved layout, or the default layout for this application.</returns>
		public static Layout GetDefaultLayout(string text)
		{
			// An empty or unparsable text falls back to the main document.
			Layout result = ResolveDocument(text) ?? ResolveDocument(MainDocument);
            return result;
		}

        /// <summary>
		/// Renders a document given the designated text.
		/// </summary>
		/// <returns>An instance of Layout associated with the document.</returns>
		/// <param name="text">Document text.</param>
		public static Layout ResolveDocument(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;

            lock (_lock)
            {
                // Computed from the raw text before comments are stripped, so the key matches what
                // callers pass in.
                int hashKey = text.GetHashCode();
                if (!Metrics.DisableLayoutCache)
                {
                    Layout cached;
				    if (_layouts.TryGetValue(hashKey, out cached))
					{
                        // A cache hit skips all parsing below.
                        cached.KeepAlive();
					    return cached;
					}
                }

                // Removes only a leading XML comment, which may be preceded by spaces or tabs but
                // not a line break.
                text = Regex.Replace(text, @"^[^\S\n]*(<!--.*?-->)", "");
                text = text.Trim(new[] {' ', '\n', '\t', '\r'});
                if (string.IsNullOrEmpty(text))
                    return null;

                bool wrap = true;
                // Text opening with "<\" is treated as a native layout: resource tags are
                // rewritten and the result wrapped in one element so it parses as XML.
                if (text.StartsWith("<\\"))
                { // a native layout
                    var closure = new OuterClosure();
                    wrap = false;
                    closure.Text = text;
                    Array.ForEach(ResourceTags, closure.Replace);
                    // Already-escaped angle brackets are escaped once more, so after parsing they
                    // still read as "&lt;" and "&gt;".
                    text = "<" + Pelvedor.Editors.Views.XmlViewEditor.NativeLayoutElement + ">" +
                           closure.Text
                                  .Replace("&lt;", "&amp;lt;")
                                  .Replace("&gt;", "&amp;gt;") +
                           "</" + Pelvedor.Editors.Views.XmlViewEditor.NativeLayoutElement + ">";

                }

                var root = XmlHelper.Parse(text);
                if (root == null)
                {
                    XLogger.Error("Could not parse XML");
                    return null;
                }
                else
                {
                    Layout pres;
                    if (wrap == true)
                    {
                        CML cml    = new CML(root);
                        pres       = new Layout(cml);
                        // A document without content gets the frame background instead of parsed
                        // elements when frames are enabled.
                        if (!cml.HasContent && Metrics.ShouldUseFrame)
                        {
                            pres.Set(Attributes.Android.BackgroundColor, Colors.Jacket);
                            pres.Set(Attributes.Android.ImageSource, Attributes.Android.ImageFrame);
                            pres.Set(Constants.KEY_WORD, Colors.Named[Attributes.Android.FrameColor]);
                        }
                        // If a native element, continue with its first child element
                        else if (root.Name.LocalName.Equals("NativeElement", StringComparison.OrdinalIgnoreCase))
                        { // skip root
                            pres.ParseElement(root.Elements().FirstOrDefault());
                        }
                        else
                        {
                            pres.ParseElement(root);
                        }
                    }
                    else
                    {
                        // Only the first "Layout" child of the wrapper is parsed.
                        pres = new Layout().ParseNode(root.Elements("Layout").FirstOrDefault());
                    }

                    // Overwrites any entry with the same key, including when the cache is
                    // disabled, so the dictionary still grows.
                    _layouts[hashKey] = pres;
                    return pres;
                }
            }
        }

        public void AddControlProxy(string sender, ControlProxy proxy)
		{
			// A later proxy with the same id, compared ignoring case, replaces the earlier one;
			// the element list is not pruned.
			_proxies[sender] = proxy;
			if (proxy.View is VisualElement)
				this._elements.Add((VisualElement)proxy.View);
		}

		public void AddTransformer(Transformer transformer)
		{
			_transformers.Add(transformer);
			// Force the transformer to refresh if we already have an Object
            if (this.BoundObject != null)
				transformer.UpdateBinding(this.BoundObject);
		}

		public void UpdateBinding(object boundObject, bool retainKey = false)
		{
			// Repeated calls with the same content object are skipped only when its content hash
			// is also unchanged, so edits inside the same object still refresh.
			var lastKeyHash = 0;
			var listContent = boundObject as Pelvedor.CMSListContent;
			if (boundObject != null && boundObject is Pelvedor.CMSListContent)
			{
				lastKeyHash = _cmsListContentHashKey;
				_cmsListContentHashKey = (boundObject as Pelvedor.CMSListContent).GetContentHash();
				if (BoundObject == boundObject && lastKeyHash == _cmsListContentHashKey)
				{
					return;
				}
			}
			BoundObject = listContent;
			// Null is pushed to transformers only on the very first call; later nulls clear
			// BoundObject but leave transformers as they are.
			if (boundObject == null && _firstCall == false)
				return;

			_firstCall = false;
			foreach (var transformer in _transformers)
			{
				if(retainKey)
				 	transformer.UpdateBindingRetainingKey(boundObject);
				else
					transformer.UpdateBinding(boundObject);
			}
		}
        /// <summary>
        /// Starts at -1 so the first content hash is compared against this value rather than a real
        /// earlier hash.
        /// </summary>
        int _cmsListContentHashKey = -1;

        /// <summary>
        /// Try to process a button click. This ensures that the close button still works,
        /// even if no one is listening to the button click event.
        /// </summary>
        public void ProcessButtonClick()
        {
            // Routes the hardware back button to a close button: the named close controls are
            // tried first, in this order.
            if (this.Proxies.Count() == 0)
                return;

            var button = Control<ButtonProxy>(Constants.WIDGET_CLOSE_BUTTON);
            if (button == null)
            {
                button = Control<ButtonProxy>(Constants.WIDGET_CLOSE_BUTTON_IMAGE) ??
                         Control<ButtonProxy>(Constants.WIDGET_CLOSE_BUTTON_TEXT);
            }

            if (button != null)
            {
                button.Button.NotDestroyed(b => b.PerformClick());
                return;
            }

            // Otherwise, a screen with exactly one button gets that button clicked.
            var candidates = Proxies.Values.Where(p => p is ButtonProxy);
            int candidatesCount = candidates.Count();
            if (candidatesCount == 1)
            {
                var onlyButton = candidates.First() as ButtonProxy;
                onlyButton.Button.NotDestroyed(b => b.PerformClick());
            }
            else if (candidatesCount > 1)
            {
                XLogger.Warning("More than one button control to intercept the BACK hardware button.");
            }
            else
            {
                XLogger.Warning("No button controls to intercept the BACK hardware button.");
            }
        }

        internal void UpdateViews()
        {
            if (VisualRoot == null)
                return;

            VisualRoot.RequestLayout();
        }

        public void Dispose()
		{
			Dispose(true);
		}

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                DelegateRegistry.Release(_updateBinding);
                VisualRootDelegates.Delete(_updateBinding);
                _updateBinding = null;
                // Each proxy is destroyed before its view is disposed.
                foreach (var proxy in this.Proxies)
                {
                    proxy.Value.Destroy();
                    var view = proxy.Value.View as IDisposable;
                    if (view != null)
                        view.Dispose();
                }
                this.Proxies.Clear();
                this.Proxies.Clear();
            }
        }

	    /// <summary>
	    /// Holds the text between calls so Array.ForEach can apply every regex rule to it in turn.
	    /// </summary>
	    private sealed class OuterClosure
	    {
            public string Text;
            public void Replace(KeyValuePair<Regex, MatchEvaluator> pair)
	        {
	            Text = pair.Key.Replace(Text, pair.Value);
	        }
	    }
    }
}
