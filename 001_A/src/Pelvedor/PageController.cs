using System;
using Android.Runtime;

namespace Pelvedor
{
	/// <summary>
	/// Base of the page controllers of another framework version; it is a <see cref="WidgetBase"/>,
	/// and its hooks run at the matching points of WidgetBase's lifecycle.
	/// </summary>
	class PageController : WidgetBase
	{
		public PageController()
		{
		}

		protected PageController(int layout, int root)
			: base(layout, root)
		{
		}

		public PageController(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs once the layout template is built, to look up and fill its controls.
		/// </summary>
		protected virtual void CreateContent()
		{
		}

		/// <summary>
		/// Runs after <see cref="CreateContent"/>, once the page is wired.
		/// </summary>
		protected virtual void OnInitialized()
		{
		}

		/// <summary>
		/// Runs each time the page is shown.
		/// </summary>
		public virtual void OnViewAppearing()
		{
		}

		/// <summary>
		/// Runs each time the page is hidden.
		/// </summary>
		public virtual void OnViewDisappearing()
		{
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			CreateContent();
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			OnInitialized();
		}

		public override void OnShow()
		{
			base.OnShow();
			OnViewAppearing();
		}

		public override void OnHide()
		{
			OnViewDisappearing();
			base.OnHide();
		}
	}
}
