using Android.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Assist;
using Com.Nostra13.Universalimageloader.Core.Display;
using Pelvedor;
namespace A {
	/// <summary>
	/// Takes a CMSListContent.
	/// </summary>
	internal interface VYW {
		void I(CMSListContent I);
	}
}
