using System;
using Android.Runtime;
using Pelvedor.Components.Fragments.Generic;

namespace A
{
	/// <summary>
	/// <see cref="GenericViewFragment{TView}"/> under the name that copies of the framework in this folder give it
	/// (SolsaRaViews' ActivityFragment and StackedViewPagerFragment): YIN is its View.
	/// </summary>
	internal class MAK<TView> : GenericViewFragment<TView> where TView : global::Android.Views.View
	{
		public MAK(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		public MAK() : base()
		{
		}

		internal TView YIN
		{
			get { return View; }
			set { View = value; }
		}
	}
}
