using System;
using Android.Runtime;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The widget activity of another framework version (its MailenWidget is
	/// Pelvedor.Droid.MailenWidget): a <see cref="WidgetActivity"/> whose hooks carry that version's
	/// names and run at the same points.
	/// </summary>
	class RA : WidgetActivity
	{
		public RA()
		{
		}

		protected RA(int layout, int root)
			: base(layout, root)
		{
		}

		public RA(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs when the widget is created, after the layout's views are bound (OnCreateWidget).
		/// </summary>
		protected virtual void QGI()
		{
		}

		/// <summary>
		/// Runs once the layout template is built, to look up and set up its controls.
		/// </summary>
		protected virtual void TGI()
		{
		}

		/// <summary>
		/// Runs once the layout is set up and wired (OnBindLayout).
		/// </summary>
		protected virtual void VGI()
		{
		}

		/// <summary>
		/// Runs the first time the widget starts (OnWidgetStarted).
		/// </summary>
		protected virtual void RGI()
		{
		}

		/// <summary>
		/// Runs each time the screen is shown, to add its action bar buttons (SetupActionBarWidget).
		/// </summary>
		public virtual void SII()
		{
		}

		/// <summary>
		/// Runs each time the screen is hidden, to remove what <see cref="SII"/> added.
		/// </summary>
		public virtual void PII()
		{
		}

		/// <summary>
		/// Shares the widget's content (Share).
		/// </summary>
		internal virtual void BVI()
		{
			base.Share();
		}

		/// <summary>
		/// Whether the share button is offered (IsSharingEnabled).
		/// </summary>
		internal virtual bool YGI
		{
			get { return base.IsSharingEnabled; }
		}

		protected override void OnCreateWidget()
		{
			base.OnCreateWidget();
			QGI();
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			TGI();
		}

		protected override void OnBindLayout()
		{
			base.OnBindLayout();
			VGI();
		}

		protected override void OnWidgetStarted()
		{
			base.OnWidgetStarted();
			RGI();
		}

		public override void SetupActionBarWidget()
		{
			base.SetupActionBarWidget();
			SII();
		}

		public override void OnHide()
		{
			// Before base.OnHide, while the screen still counts as shown for the action bar.
			PII();
			base.OnHide();
		}

		internal override void Share()
		{
			BVI();
		}

		internal override bool IsSharingEnabled
		{
			get { return YGI; }
		}
	}
}
