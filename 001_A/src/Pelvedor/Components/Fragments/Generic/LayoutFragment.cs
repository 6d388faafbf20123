/*
 * Inflates a layout resource instead of constructing TView, and requires a nonzero Layout and a
 * root view of type TView. It sets _view directly, so OnView is not raised. An id is generated
 * only when the layout supplied none, and the view is marked available before layout attributes
 * are bound.
 */
using System;
using Android.Runtime;
using Android.Views;
using Android.OS;

namespace Pelvedor.Components.Fragments.Generic
{
	internal class LayoutFragment<TView> : GenericViewFragment<TView> where TView : View
	{
		public int Layout { get; set; }

		public LayoutFragment(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		public LayoutFragment(int layout = 0)
		{
			Layout = layout;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (Layout == 0) throw new Exception("Layout not set");
			_view?.Destroy();

			var root = inflater.Inflate(Layout, container, false);
			_view = root as TView;

			if (_view is null)
				throw new Exception($"Root View in layout: [{root}] does not match <TView>");

			if (View.Id == 0)
				_view.GenerateId();
			IsViewAvailable = true;

			AndroidExtensions.BindLayoutAttributes(this, null);

			return _view;
		}
	}
}
