using System;
using Android.Runtime;

namespace Pelvedor
{
	/// <summary>
	/// Base of the screens written against the application fragment of another framework version; it
	/// is a <see cref="WidgetBase"/>, and its hooks run at the matching points of WidgetBase's lifecycle.
	/// </summary>
	class ApplicationBaseFragment : WidgetBase
	{
		public ApplicationBaseFragment()
		{
		}

		protected ApplicationBaseFragment(int layout, int root)
			: base(layout, root)
		{
		}

		public ApplicationBaseFragment(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs once the layout template is built, to look up and set up its controls.
		/// </summary>
		protected virtual void InitializeControls()
		{
		}

		/// <summary>
		/// Runs after <see cref="InitializeControls"/>, once the screen is wired.
		/// </summary>
		protected virtual void SetupCore()
		{
		}

		/// <summary>
		/// Gives the layout template to build; the loaded one unless a subclass replaces it.
		/// </summary>
		internal virtual string ResolveLayoutTemplate(string templatePath)
		{
			return templatePath;
		}

		/// <summary>
		/// Runs each time the screen is shown, to add the screen's action bar buttons.
		/// </summary>
		public virtual void SetupActionBarWidget()
		{
		}

		/// <summary>
		/// Runs each time the screen is hidden, to remove what <see cref="SetupActionBarWidget"/> added.
		/// </summary>
		public virtual void CleanUpActionBarWidget()
		{
		}

		internal override string PrepareWidgetLayout(string layout)
		{
			return ResolveLayoutTemplate(base.PrepareWidgetLayout(layout));
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			InitializeControls();
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			SetupCore();
		}

		public override void OnShow()
		{
			base.OnShow();
			SetupActionBarWidget();
		}

		public override void OnHide()
		{
			// Before base.OnHide, while the screen still counts as shown for the action bar.
			CleanUpActionBarWidget();
			base.OnHide();
		}
	}
}
