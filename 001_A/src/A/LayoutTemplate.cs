/*
 * Wraps a layout file name and builds its view lazily. The first GetLayout loads and builds the
 * layout, and later calls reuse it. Every call then passes the layout to OnBindLayout.
 */
using System;

namespace A
{
	class LayoutTemplate
	{
		protected string layoutName;
		private Pelvedor.LayoutTemplate layout;
		private Action<Pelvedor.LayoutTemplate> onBindLayout;

		private Action cleanUp;

		/// <summary>
		/// Leaves layoutName null, so a derived class must set it before the first GetLayout.
		/// </summary>
		protected LayoutTemplate ()
		{
		}
		
		public LayoutTemplate (string name)
		{
			this.layoutName = name;
			
		}
		
		public Pelvedor.LayoutTemplate Layout {
			get {
				return layout;
			}
			set {
				layout = value;
			}
		}
		
		public Action<Pelvedor.LayoutTemplate> OnBindLayout {
			get {
				return onBindLayout;
			}
			set {
				onBindLayout = value;
			}
		}
		
		public Action CleanUp {
			get {
				return cleanUp;
			}
			set {
				cleanUp = value;
			}
		}
		
		public Pelvedor.LayoutTemplate GetLayout (object obj, Pelvedor.Style style)
		{
			// The obj and style arguments matter only on this first build, and later calls ignore
			// them.
			if (Layout == null) {
				var layoutSpecification = Pelvedor.LayoutTemplate.LoadFromFile (layoutName);
				Layout = Pelvedor.LayoutManager.BuildView (layoutSpecification, obj as Android.Views.View, style, null);
			}
			BindLayout ();
			return Layout;
		}
		
		protected virtual void BindLayout ()
		{
			if (OnBindLayout != null) {
				OnBindLayout (Layout);
			}
		}
	}

}
