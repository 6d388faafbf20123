/*
 * Shows a login button above a status text and tries to unlock a content lock for the saved user.
 * The full constructor checks its arguments with PEL.Q, builds the layout with G and runs H once.
 * H loads the saved user, tries the user-bound lock and writes the outcome to the status text. A
 * tap on the button awaits an authorization check and then runs H again.
 */
using System;
using System.Net.Http;
using Java.Lang;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Collections = System.Collections;
using Pelvedor;
using Java.Interop;
using System.Diagnostics;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using Android.Text.Format;
using Exception = System.Exception;
using Fragment = Android.Support.V4.App.Fragment;
using NineOldAndroids.Animation;
using Color = Android.Graphics.Color;

namespace A
{
	internal sealed class JQL : IZN
	{
		private DWButton loginButton;

		private SD loginInfoView;

		public JQL(MTN contentLock, XZN widget) : base(contentLock)
		{
			PEL.Q(OJK.N(65314), contentLock);
			PEL.Q(OJK.N(65339), widget);
			this.ContentLock = contentLock;
			this.O = widget;
			this.G();
			bool flag = this.H(new VBL());
		}
		
		/// <summary>
		/// G is not called here, so O, the button and the status view stay unset.
		/// </summary>
		public JQL(MTN contentLock) : base(contentLock)
		{
		}
		
		internal override void G()
		{
			LinearLayout linearLayout = new LinearLayout(this.Context);
			linearLayout.aix(true, true);
			linearLayout.Orientation = Android.Widget.Orientation.Vertical;
			this.loginButton = new DWButton(this.O.Activity);
			this.loginButton.SetText(AK.J[OJK.N(65037)], TextView.BufferType.Normal);
			this.loginButton.KHL += new EventHandler(this.OnLoginClick);
			// -1 and -2 are MatchParent and WrapContent, giving full width and natural height; the
			// margins are 10 pixels on each side.
			Android.Widget.LinearLayout.LayoutParams layoutParams = new Android.Widget.LinearLayout.LayoutParams(-1, -2)
			{
				Gravity = Android.Views.GravityFlags.Top
			};
			layoutParams.SetMargins(10, 10, 10, 10);
			this.loginButton.LayoutParameters = layoutParams;
			this.loginButton.Gravity = Android.Views.GravityFlags.Center;
			linearLayout.AddView(this.loginButton);
			this.loginInfoView = new SD(this.O.Activity)
			{
				TextAlignment = Android.Views.TextAlignment.Center
			};
			this.loginInfoView.SetTextColor(XM.H);
			layoutParams = new Android.Widget.LinearLayout.LayoutParams(-1, -2)
			{
				Gravity = Android.Views.GravityFlags.Bottom
			};
			layoutParams.SetMargins(10, 10, 10, 10);
			this.loginInfoView.LayoutParameters = layoutParams;
			this.loginInfoView.Gravity = Android.Views.GravityFlags.Center;
			linearLayout.AddView(this.loginInfoView);
			this.AddView(linearLayout);
		}
		
		internal override void U()
		{
		}
		
		/// <summary>
		/// Returns false with one message when no user is saved or the account id is Guid.Empty.
		/// Returns false with another message when the user-bound lock refuses. Returns true after
		/// clearing the message and unlocking with default(TimeSpan), which is zero.
		/// </summary>
		internal override bool H(VBL lockContext)
		{
			PEL.Q(OJK.N(65050), lockContext);
			Pelvedor.DataModel.ApplicationUser applicationUser = AppData.Services.IApplicationSettingsService.LoadApplicationUser();
			if (applicationUser == null || applicationUser.AccountId == System.Guid.Empty)
			{
				this.ShowLoginInfo(AK.J[OJK.N(65069)]);
				return false;
			}
			if (this.ContentLock.UserBoundLock.TryToUnlock(lockContext))
			{
				this.ShowLoginInfo("");
				this.ContentLock.Unlock(lockContext, default(System.TimeSpan));
				return true;
			}
			this.ShowLoginInfo(AK.J[OJK.N(65142)]);
			return false;
		}

		/// <summary>
		/// H runs once the awaited check has finished, whatever the check returned.
		/// </summary>
		private async void OnLoginClick(object sender, System.EventArgs e)
		{
			bool result = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Pelvedor.Environment.AuthorizationLevel.Authorized, true, OJK.N(45108));
			bool flag = this.H(new VBL());
		}
		
		/// <summary>
		/// The delegate captures info, and the text is assigned only when BX.IL invokes it.
		/// </summary>
		private void ShowLoginInfo(string info)
		{
			BX.IL(delegate
			{
				this.loginInfoView.Text = info;
			});
		}
	}
}
