using System;
using Android.Runtime;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// Base of the screens written against the widget activity of another framework version; it is a
	/// <see cref="WidgetBase"/>, and its hooks run at the matching points of WidgetBase's lifecycle.
	/// </summary>
	class WidgetActivity : WidgetBase
	{
		public WidgetActivity()
		{
		}

		protected WidgetActivity(int layout, int root)
			: base(layout, root)
		{
		}

		public WidgetActivity(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// The address of the app's server, against which the widget's HTML resolves its links.
		/// </summary>
		internal string BaseUrl
		{
			get { return AppData.MitaDex.BaseUrl; }
		}

		/// <summary>
		/// The texts in the user's language.
		/// </summary>
		internal L.Translations LanguageDictionary
		{
			get { return L.S; }
		}

		/// <summary>
		/// Reloads the widget's item and shows it again.
		/// </summary>
		internal void ReloadData()
		{
			UIManager.Refresh(ApplicationItem);
		}

		/// <summary>
		/// Runs when the widget is created, after the layout's views are bound to the screen.
		/// </summary>
		protected virtual void OnCreateWidget()
		{
		}

		/// <summary>
		/// Runs once the layout is set up and wired.
		/// </summary>
		protected virtual void OnBindLayout()
		{
		}

		/// <summary>
		/// Runs the first time the widget starts.
		/// </summary>
		protected virtual void OnWidgetStarted()
		{
		}

		/// <summary>
		/// Runs on every action bar setup, that is each time the screen is shown.
		/// </summary>
		public virtual void SetupActionBarWidget()
		{
		}

		/// <summary>
		/// Closes the widget once it has handed its result on.
		/// </summary>
		protected void OnResult()
		{
			Finish();
		}

		protected override void Initialize()
		{
			base.Initialize();
			OnCreateWidget();
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			OnBindLayout();
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			OnWidgetStarted();
		}

		public override void OnShow()
		{
			base.OnShow();
			SetupActionBarWidget();
		}
	}

	/// <summary>
	/// <see cref="WidgetActivity"/> whose layout root is a <typeparamref name="TRoot"/>.
	/// </summary>
	class WidgetActivity<TRoot> : WidgetActivity where TRoot : View
	{
		protected WidgetActivity(int layout, int root)
			: base(layout, root)
		{
		}

		public WidgetActivity(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}
}
