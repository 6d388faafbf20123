/*
 * A ListFragment whose OnCreateView takes the base list view, calls GenerateId(false) on it and
 * passes it with the OnView callback to WG.N before returning it; N exposes the fragment's
 * ListView.
 */
namespace A {
	using Android.Graphics.Drawables;
	using Android.Support.V4.App;
	using Android.Views;
	using System;
	using Pelvedor;
	using Android.Support.V4.View;
	using Android.Runtime;

	sealed class IAK : ListFragment
	{
	    public System.Action<Android.Views.View> OnView { get; set; }

	    public IAK(nint P0, JniHandleOwnership P1) : base (P0, P1)
	    {
	    }

	    internal IAK()
	    {
	    }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);
			view.GenerateId(false);
			WG.N(OnView, view);
			return view;
	   }

		public View N
		{
			get { return ListView; }
		}

	}
}
