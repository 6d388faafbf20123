using System;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// The widget activity of another framework version (ZRF is its HtmlViewActivity): a
	/// <see cref="WidgetActivity"/> whose hooks carry that version's names and run at the same points.
	/// </summary>
	class PS : WidgetActivity
	{
		public PS()
		{
		}

		protected PS(int layout, int root)
			: base(layout, root)
		{
		}

		public PS(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs when the widget is created, after the layout's views are bound (OnCreateWidget).
		/// </summary>
		protected virtual void GL()
		{
		}

		/// <summary>
		/// Runs once the layout is set up and wired (OnBindLayout).
		/// </summary>
		protected virtual void UF()
		{
		}

		/// <summary>
		/// Runs the first time the widget starts (OnWidgetStarted).
		/// </summary>
		protected virtual void JF()
		{
		}

		/// <summary>
		/// Runs each time the screen is shown, to add its action bar buttons.
		/// </summary>
		public virtual void PF()
		{
		}

		/// <summary>
		/// Runs each time the screen is hidden, to remove what <see cref="PF"/> added.
		/// </summary>
		public virtual void BF()
		{
		}

		/// <summary>
		/// Shares the widget's content (Share).
		/// </summary>
		internal virtual void EL()
		{
			base.Share();
		}

		/// <summary>
		/// Whether the share button is offered (IsSharingEnabled).
		/// </summary>
		internal virtual bool QF
		{
			get { return base.IsSharingEnabled; }
		}

		/// <summary>
		/// The scope the screen's script runs in (CreateScriptScope).
		/// </summary>
		internal virtual Scope LL()
		{
			return base.CreateScriptScope();
		}

		protected override void OnCreateWidget()
		{
			base.OnCreateWidget();
			GL();
		}

		protected override void OnBindLayout()
		{
			base.OnBindLayout();
			UF();
		}

		protected override void OnWidgetStarted()
		{
			base.OnWidgetStarted();
			JF();
		}

		public override void SetupActionBarWidget()
		{
			base.SetupActionBarWidget();
			PF();
		}

		public override void OnHide()
		{
			// Before base.OnHide, while the screen still counts as shown for the action bar.
			BF();
			base.OnHide();
		}

		internal override void Share()
		{
			EL();
		}

		internal override bool IsSharingEnabled
		{
			get { return QF; }
		}

		internal override Scope CreateScriptScope()
		{
			return LL();
		}
	}
}
