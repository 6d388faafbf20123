using System;
using Android.Runtime;

namespace Pelvedor
{
	/// <summary>
	/// Base of the template screens of another framework version; it is a <see cref="WidgetBase"/>,
	/// and its hooks run at the matching points of WidgetBase's lifecycle.
	/// </summary>
	class TemplateFragment : WidgetBase
	{
		public TemplateFragment()
		{
		}

		protected TemplateFragment(int layout, int root)
			: base(layout, root)
		{
		}

		public TemplateFragment(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs once the layout's views are bound, to set up the view.
		/// </summary>
		protected virtual void SetupView()
		{
		}

		/// <summary>
		/// Runs once the screen is wired, to attach its event handlers.
		/// </summary>
		protected virtual void HandleEvents()
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			SetupView();
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			HandleEvents();
		}
	}
}
