/*
 * Fragment base that builds one view of type TView for each view lifecycle and tracks whether that
 * view is usable. OnCreateView destroys any earlier view, then builds a TView through its Context
 * constructor, passing the activity. The View setter then assigns an id, marks the view available
 * and raises OnView. OnDestroyView clears the flag before it destroys and releases the view, so
 * View reads null afterwards.
 */
using System;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Views;
using Android.App;
using Android.Content;
using Android.OS;
using Pelvedor.Components.Fragments.Debug;

namespace Pelvedor.Components.Fragments.Generic
{
	internal class GenericViewFragment<TView> : BaseFragment, IEventFragment where TView : View
	{
		protected TView _view;

		[Obsolete("Use IFragmentEvents")]
		public event EventHandler<DataEventArgs<View>> OnView;

		public TView View
		{
			get
			{
				return IsViewAvailable ? _view : null;
			}
			protected set
			{
				_view = value;
				// A null value leaves IsViewAvailable as it was, so View keeps returning the
				// field.
				if (value is not null)
				{
					_view.GenerateId();
					IsViewAvailable = true;
				}

				OnView.Dispatch(this, () => new DataEventArgs<View>(_view));
			}
		}

		public bool IsViewAvailable { get; protected set; }

		public GenericViewFragment(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		public GenericViewFragment() : base()
		{
		}

		public GenericViewFragment(params object[] args) : base()
		{
			if (args.Length != 0)
				throw new System.Exception("Never use arguments within a Fragments Constructor. Use the Argument property (Bundle) instead. Fragments are destroyed and recreated dynamically, only Bundle states preserve.");
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			_view?.Destroy();
			View = typeof(TView).CreateInstance<TView>(typeof(Context), Activity);
			return _view;
		}

		public override void OnDestroyView()
		{
			IsViewAvailable = false;
			_view.Destroy();
			_view = null;
			base.OnDestroyView();
		}
	}
}
