/*
 * Shows HTML content in a web view with a fixed MIME type, overview mode turned off and no wide
 * viewport. UF loads the HTML held under a key on this component. The action bar's back button is
 * replaced by a close button. Close sends CloseBroadcastReceiver, then calls OnResult.
 */
using System;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Controls.ActionBar;

namespace A
{
	[Pelvedor.UI.AMLayout(Resource.Layout.widget_cfFinishController), Pelvedor.UI.AMRootID(Resource.Id.HotPromotions_Background)]
	sealed class ZRF : PS
	{
		Pelvedor.ApplicationItem menu;
		DWWebView webView;

		public ZRF(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public ZRF()
		{
		}

		[Pelvedor.UI.AMLayoutID(Resource.Id.ivLogo)]
		protected DWWebView wvContent
		{
			get
			{
				return this.webView;
			}
			set
			{
				this.webView = value;
			}
		}

		protected override void GL()
		{
			base.GL();
			this.wvContent.MimeType = IPC.D(83818);
			this.wvContent.Settings.LoadWithOverviewMode = false;
			this.wvContent.Settings.UseWideViewPort = false;
		}

		protected override void UF()
		{
			base.UF();
			this.LoadContent();
		}

		bool Close()
		{
			CloseBroadcastReceiver.Send(Context);
			OnResult();
			return true;
		}

		void LoadContent()
		{
			// The action bar is changed only through NotDestroyed, so a destroyed bar is not
			// touched.
			this.wvContent.LoadHtml(this.at_, false);
			Pelvedor.AndroidExtensions.NotDestroyed<AMActionBar>(this.AMActionBar, this.SetupActionBar);
		}

		internal string as_
		{
			get
			{
				return this[IPC.D(164641)];
			}
		}

		internal string at_
		{
			get
			{
				return this[IPC.D(164668)];
			}
		}

		void SetupActionBar(AMActionBar actionBar)
		{
			actionBar.RemoveBackButton();
			// The close button replaces back; its label comes from L.S.
			actionBar.AddButton(L.S[IPC.D(170308)], this.OnCloseClicked);
		}

		void OnCloseClicked()
		{
			this.Close();
		}
	}
}
