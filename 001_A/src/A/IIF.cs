/*
 * Shows a placeholder screen: it inflates the placeholder layout, then themes the main container
 * and the title text view and fills the title with the text stored under the no-results key.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	[MQF("Placeholder")]
	class IIF : PS
	{
		public IIF(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}
		
		public IIF() : base() {}
		
		public override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			this.SetContentView(Resource.Layout.CMSItem_Placeholder);
		}
		
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			
			// Each using block disposes the wrapper returned by FindView once styling is done; the
			// view itself stays in the layout.
			using (var mainLayout = this.FindView<RelativeLayout> (Resource.Id.CMSItemPlaceholder_Main)) {
				mainLayout.SetBackgroundColor (Theme.Colors ["containerBackground"]);
			}	

			using (var emptyContent = this.FindView<TextView> (Resource.Id.TitleTextView)) {
				emptyContent.SetTextColor (Theme.BodyColor);
				emptyContent.SetBackgroundColor (Theme.Colors ["placeholderBackground"]);
				global::Pelvedor.AndroidExtensions.SetTextIfChanged (emptyContent, BEL.D ["TBL_NoResultsAvailable"], false);
			}
		}
	}
}
