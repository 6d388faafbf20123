/*
 * Opens the device mail composer once, with the recipient, subject and body taken from the
 * application item, and then closes this widget. If the helper gives no intent, the widget stays
 * open and nothing is launched.
 */
using Android.Content;
using Android.OS;
using Pelvedor.Controls.ActionBar;
using Pelvedor.DataModel;
using static Pelvedor.Environment;
using Pelvedor.Helpers;
using Pelvedor.Utilities;

namespace Pelvedor
{
	[WidgetAttribute("Mailen")]
	class MailActivity : DataWidgetBase<global::Android.Widget.LinearLayout> 
	{
		public MailActivity(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// Makes sure the mail app is launched only on the first show and not again when the widget
		/// is shown later.
		/// </summary>
		bool firstTime = true;

		#region Constructors

		public MailActivity() : base(Resource.Layout.SingleViewPage, Resource.Id.mainFrame)
		{
		
		}
		#endregion

		public override void OnShow()
		{
			base.OnShow();

			if(firstTime == false)
				return;
			firstTime = false;

			var mailIntent = IntentHelper.CreateMailIntent(this.ApplicationItem.GetRecipient(), this.ApplicationItem.GetSubject(), this.ApplicationItem.GetBody(), null);
			if (null != mailIntent)
			{
				base.StartActivity(mailIntent);
				// Finishes straight after the launch, so returning from the mail app does not show
				// the empty page.
				this.Finish();
			}
		}

	}
}
