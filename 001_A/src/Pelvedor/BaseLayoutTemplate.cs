using System;
using Android.Runtime;

namespace Pelvedor
{
	/// <summary>
	/// Base of the layout template screens of another framework version; it is a
	/// <see cref="WidgetBase"/>, whose BaseLayoutTemplate property holds the built template.
	/// </summary>
	class BaseLayoutTemplate : WidgetBase
	{
		public BaseLayoutTemplate()
		{
		}

		protected BaseLayoutTemplate(int layout, int root)
			: base(layout, root)
		{
		}

		public BaseLayoutTemplate(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs once the layout template is built, to look up and fill its controls.
		/// </summary>
		protected virtual void InitializeComponent()
		{
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			InitializeComponent();
		}
	}
}
