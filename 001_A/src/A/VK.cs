using System;
using Android.Runtime;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The widget activity of another framework version (YKU is its HtmlViewActivity, WFU its map
	/// page): a <see cref="WidgetActivity"/> whose hooks carry that version's names and run at the
	/// same points; it also sets up the layout template's controls, as ApplicationBaseFragment does.
	/// </summary>
	class VK : WidgetActivity
	{
		public VK()
		{
		}

		protected VK(int layout, int root)
			: base(layout, root)
		{
		}

		public VK(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs when the widget is created, after the layout's views are bound (OnCreateWidget).
		/// </summary>
		protected virtual void CBI()
		{
		}

		/// <summary>
		/// Runs once the layout template is built, to look up and set up its controls.
		/// </summary>
		protected virtual void ABI()
		{
		}

		/// <summary>
		/// Runs once the layout is set up and wired (OnBindLayout).
		/// </summary>
		protected virtual void VBI()
		{
		}

		/// <summary>
		/// Runs the first time the widget starts (OnWidgetStarted).
		/// </summary>
		protected virtual void QBI()
		{
		}

		/// <summary>
		/// Runs each time the screen is shown, to add its action bar buttons.
		/// </summary>
		public virtual void NBI()
		{
		}

		/// <summary>
		/// Runs each time the screen is hidden, to remove what <see cref="NBI"/> added.
		/// </summary>
		public virtual void UBI()
		{
		}

		/// <summary>
		/// Shares the widget's content (Share).
		/// </summary>
		internal virtual void IRI()
		{
			base.Share();
		}

		/// <summary>
		/// Whether the share button is offered (IsSharingEnabled).
		/// </summary>
		internal virtual bool FBI
		{
			get { return base.IsSharingEnabled; }
		}

		/// <summary>
		/// Closes the widget (OnResult).
		/// </summary>
		protected void YBI()
		{
			OnResult();
		}

		protected override void OnCreateWidget()
		{
			base.OnCreateWidget();
			CBI();
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			ABI();
		}

		protected override void OnBindLayout()
		{
			base.OnBindLayout();
			VBI();
		}

		protected override void OnWidgetStarted()
		{
			base.OnWidgetStarted();
			QBI();
		}

		public override void SetupActionBarWidget()
		{
			base.SetupActionBarWidget();
			NBI();
		}

		public override void OnHide()
		{
			// Before base.OnHide, while the screen still counts as shown for the action bar.
			UBI();
			base.OnHide();
		}

		internal override void Share()
		{
			IRI();
		}

		internal override bool IsSharingEnabled
		{
			get { return FBI; }
		}
	}
}
