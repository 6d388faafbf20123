using System;
using Android.Runtime;

namespace Pelvedor
{
	/// <summary>
	/// Base of the layout template screens of another framework version whose template is built into
	/// the layout's scroll view; it is a <see cref="WidgetBase"/>. Its subclasses use the template's
	/// controls in Initialize, so the template is built there, before them.
	/// </summary>
	class ScrollLayoutTemplate : WidgetBase
	{
		bool templateBuilt;

		public ScrollLayoutTemplate()
		{
		}

		protected ScrollLayoutTemplate(int layout, int root)
			: base(layout, root)
		{
		}

		protected ScrollLayoutTemplate(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Runs once the layout template is built, to look up its controls.
		/// </summary>
		protected virtual void SetupControllerContent()
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			BuildTemplate();
		}

		protected override void AMSetupControls()
		{
			BuildTemplate();
		}

		public override void OnDestroyView()
		{
			// WidgetBase disposes the template with the view; a new view builds it again.
			templateBuilt = false;
			base.OnDestroyView();
		}

		void BuildTemplate()
		{
			// WidgetBase calls AMSetupControls after Initialize; the template is built only once.
			if (templateBuilt)
			{
				return;
			}

			templateBuilt = true;
			base.AMSetupControls();
			SetupControllerContent();
		}
	}
}
