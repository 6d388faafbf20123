/*
 * Screen for one user account: it shows the name, email, role level and point balance, and lets
 * the operator add or remove points with a clicker, change the role, or go on to the void-purchase
 * screen. Account data is fetched on a worker thread into the data-member properties. Those
 * threads then call RefreshSummary, which posts DisplaySummery to the UI thread. Point and level
 * updates also call the account service inside Task.Run. On success they refresh the screen and
 * start a fresh reload. dictLevels is shared: its keys are the numeric levels, and its value order
 * backs the level choice dialog.
 */
using A;
using System;
using System.Data;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.Animations;

using Valvonix.Signature;

using Pelvedor.Services;
using Pelvedor.ApplicationGalaxy;




namespace Pelvedor.Activities.Administration
{
	sealed partial class ChangeTelvivoPointsEventBeat : ApplicationActivity
	{
		
		
		/// <summary>
		/// Maps numeric authorization levels to localized role names. The order of the values
		/// matters, because the choice dialog lists them in that order and the handler maps the
		/// tapped index back through it.
		/// </summary>
		Dictionary<int, string> dictLevels = new Dictionary<int, string>() {
			{ 1, ApplicationInformation.Resources["Manager"] },
			{ 10, ApplicationInformation.Resources["Accountant"] },
			{ 20, ApplicationInformation.Resources["Promoter"] },
			{ 25, ApplicationInformation.Resources["Cashier"] },
			{ 30, ApplicationInformation.Resources["Customer"] }
		};

		public ChangeTelvivoPointsEventBeat() : base(Resource.Layout.ChangeTelvivoPointsEventBeat, 2131427434)
		{
		}

		public ChangeTelvivoPointsEventBeat(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		#region Screen Controls

		protected Clicker clicker;

		[Wire(Resource.Id.ScrollView)]
		protected ScrollView ScrollView { get; set; }
		[Wire(Resource.Id.Content)]
		protected LinearLayout Content { get; set; }
		[Wire(Resource.Id.name)]
		protected TextView name { get; set; }
		[Wire(Resource.Id.email)]
		protected TextView email { get; set; }
		[Wire(Resource.Id.level)]
		protected TextView level { get; set; }
		[Wire(Resource.Id.value)]
		protected TextView value { get; set; }

		[Wire(Resource.Id.spinner)]
		protected LinearLayout spinner { get; set; }

		[Wire(Resource.Id.btnChangeLevel)]
		protected DWButton btnChangeLevel { get; set; }
		[Wire(Resource.Id.btnSendPushMessage)]
		protected DWButton btnSendPushMessage { get; set; }

		protected DWButton btnConfirm { get; set; }

		#endregion

		protected override void InitializeView()
		{
			base.InitializeView();
			this.InitializeViewAsync();
		}

		private void BtnConfirm_Click(object sender, EventArgs e)
		{
			this.VoidPurchase();
		}

		/// <summary>
		/// Uses the plural resource for every value other than exactly 1, so 0, -1 and 5 all read
		/// as plural.
		/// </summary>
		private void UpdateClickerText()
		{
			this.clicker.Text = string.Concat(ClickerTextPrefix, this.clicker.Value != 1
				? ApplicationInformation.Resources["$Value.Points.Plural"]
				: ApplicationInformation.Resources["$Value.Points.Singular"]);
		}

		/// <summary>
		/// The dialog's item index is resolved back to a level key in
		/// BtnChangeLevel_DialogClickEventHandler.
		/// </summary>
		private void BtnChangeLevel_Click(object sender, EventArgs e)
		{
			this.Activity.ShowChoice(
					 ApplicationInformation.Resources["$Control.Clicker.Change.Level.Label"],
					 BtnChangeLevel_DialogClickEventHandler,
					 this.dictLevels.Values.ToArray());
		}

		private async void BtnChangeLevel_DialogClickEventHandler(object h, DialogClickEventArgs e)
		{
			// Finds the entry at index e.Which by comparing its text. If two roles had the same
			// localized name, the first one would always win.
			var selectedLevel = this.dictLevels.FirstOrDefault(kvp => string.Equals(kvp.Value, this.dictLevels.Values.ElementAt(e.Which)));
			// The label and property change before the server call, and they are not rolled back
			// if the update fails.
			this.level.Text = selectedLevel.Value;
			this.AuthorizationLevel = selectedLevel.Key;

			this.ShowActivityIndicator();
			var unused = await UpdateAuthorizationLevel((UserRoles.AuthorizationLevel)AuthorizationLevel);
			this.HideActivityIndicator();
		}

		/// <summary>
		/// Does nothing while the clicker is zero. Otherwise the clicker's value is sent as a
		/// signed change to the point balance.
		/// </summary>
		private async void BtnSendPushMessage_Click(object sender, EventArgs e)
		{
			if (this.clicker.Value != 0)
			{
				// The clicker is disabled while the update is running, so a second tap can't send
				// the same change twice.
				var v = this.clicker.SetViewState(false, false);
				this.ShowActivityIndicator();

				var updated = await this.UpdateAccount(this.clicker.Value);

				this.HideActivityIndicator();
				v = this.clicker.SetViewState(true, false);

				// The clicker is reset after the call whether it succeeded or failed.
				this.clicker.Value = 0;
				this.UpdateClickerText();
			}
		}

		/// <summary>
		/// Callers run on worker threads, so view updates must be posted to the UI thread rather
		/// than applied directly.
		/// </summary>
		private void RefreshSummary()
		{
			UiDispatcher.Post(this.DisplaySummery);
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			name.ApplyTypeface(ApplicationItem.Theme);
			name.TextSize = 24;
			name.SetTextColor(ApplicationItem.Theme.TitleColor);

			email.ApplyTypeface(ApplicationItem.Theme);
			email.TextSize = 15;
			email.SetTextColor(ApplicationItem.Theme.TitleColor);

			level.ApplyTypeface(ApplicationItem.Theme);
			level.TextSize = 15;
			level.SetTextColor(ApplicationItem.Theme.TitleColor);

			value.ApplyTypeface(ApplicationItem.Theme, TypefaceStyle.Bold);
			value.TextSize = 18;
			value.SetTextColor(ApplicationItem.Theme.BodyColor);

		}
		private int GetClosestKey(int key)
		{
			// Returns the largest level key not above key, because keys above it are filtered out
			// and the nearest remaining one comes first. For example, 27 gives 25 and 9 gives 1.
			// Any value below 1 leaves nothing, so it gives 0.
			return dictLevels.Keys.Where(k => (k <= key)).OrderBy(k => Math.Abs(k - key)).FirstOrDefault();
		}

		#region Data Members
		protected Guid ApplicationUserId { get; set; }
		protected string UserFullName { get; set; }
		protected string UserEmail { get; set; }
		/// <summary>
		/// The current point balance. UpdateAccount uses it to keep the balance from going
		/// negative.
		/// </summary>
		protected int Value { get; set; }
		protected int AuthorizationLevel { get; set; }
		#endregion

		/// <summary>
		/// Runs LoadAccountInfo on the thread pool. Callers do not await it, so the reload finishes
		/// after the update method has already returned.
		/// </summary>
		private Task LoadAccountInfoAsync()
		{
			return Task.Run(() => LoadAccountInfo());
		}

		#region Update account

		/// <summary>
		/// Update users account
		/// </summary>
		/// <param name="operationValue">the value to be updated</param>
		protected async Task<bool> UpdateAccount(int operationValue)
		{
			// Clamps the change so the balance can't drop below zero. For example, with Value 5
			// and a change of -8, 5 - 8 = -3, so the change becomes -5.
			operationValue = this.Value + operationValue >= 0 ? operationValue : -this.Value;
			var accountService = ServiceHelper.Resolve<IAccountService>();

			return await Task.Run(() =>
			{
				var result = accountService.UpdateAccount(this.ApplicationUserId, operationValue);
				// A missing result or a missing message table counts as failure. An
				// ActivityMessage is then sent through the proxy service, flagged as expecting a
				// result, and an error is shown.
				if (result == null || !result.Tables.Contains(DataKeys.MessageTable))
				{
					var proxyService = ServiceHelper.Resolve<IProxyService>();
					var activityMessage = new ActivityMessage(string.Format("Account not updated to {0}.",
							operationValue.DecimalText(ApplicationInformation.Resources[UpdatePointsSingularKey], ApplicationInformation.Resources["$Value.Points.Plural"]),
							this.UserFullName),
						string.Format("Account: {0} not updated to {1}.", this.ApplicationUserId, operationValue));
					activityMessage.IsExpectingResult = true;
					proxyService.SendMessage(activityMessage);

					this.ShowMessage(ApplicationInformation.Resources[ResourceKeys.ApplicationName], ApplicationInformation.Resources["$Controls.Applications.ApplicationActivityBase.Activity.Error.UpdateAccountFailed"]);
					return false;
				}
				using (var message = result.Tables[DataKeys.MessageTable])
				{
					// A return code of 0 means success. Any other code shows the server's error
					// message text.
					var returnCode = message.GetValue("dr_return_code").AsInt();
					if (returnCode == 0)
					{
						// Everything is ok, refresh the screen
						this.RefreshSummary();

						// The summary is refreshed with the old values first, and the reload then
						// fetches the new balance and refreshes again.
						var reload = this.LoadAccountInfoAsync();

						return true;
					}

					this.ShowMessage(ApplicationInformation.Resources[ResourceKeys.ApplicationName], message.GetValue(DataKeys.ErrorMessage).AsString());
					return false;
				}
			});
		}
		#endregion Update account

		/// <summary>
		/// Sends the new level to the account service on a worker thread. It handles results the
		/// same way as UpdateAccount, but on success it also shows a confirmation naming the user
		/// and the role.
		/// </summary>
		protected async Task<bool> UpdateAuthorizationLevel(UserRoles.AuthorizationLevel authorizationLevel)
		{
			return await Task.Run(() =>
			{
				var result = AccountService.Current.UpdateAuthorizationLevel(this.ApplicationUserId, (int)authorizationLevel);
				if (result == null || !result.Tables.Contains(DataKeys.MessageTable))
				{
					this.ShowMessage(ApplicationInformation.Resources[ResourceKeys.ApplicationName], ApplicationInformation.Resources["$Controls.Applications.ApplicationActivityBase.Activity.Error.UpdateAuthorizationLevelFailed"]);
					return false;
				}

				using (var message = result.Tables[DataKeys.MessageTable])
				{
					var returnCode = message.GetValue("dr_return_code").AsInt();
					if (returnCode == 0)
					{
						// dictLevels is indexed directly, so the level must be one of its keys.
						// The only caller shown passes a key taken from dictLevels.
						this.ShowMessage(ApplicationInformation.Resources[""], string.Format(ApplicationInformation.Resources["Administration.ChangeTelvivoPointsEvent.Confirm.YourAuthorizationLevelParticipant"], this.UserFullName, this.dictLevels[(int)authorizationLevel]));

						// Everything is ok, refresh the screen
						this.RefreshSummary();
						var reload = this.LoadAccountInfoAsync();

						return true;
					}

					this.ShowMessage(ApplicationInformation.Resources[ResourceKeys.ApplicationName], message.GetValue(DataKeys.ErrorMessage).AsString());
					return false;
				}
			});
		}

		#region VoidPurchase

		/// <summary>
		/// Passes the user id and name on to the void-purchase activity and then finishes this one.
		/// </summary>
		protected void VoidPurchase()
		{
			var info = this.ApplicationItem.Set(ApplicationInformation.Resources["VoidPurchaseActivity"], typeof(VoidExchangeActivity));
			info["ApplicationUserId"] = ApplicationUserId.ToString();
			info["UserFullName"] = UserFullName;
			var started = info.SetValue("", true);

			FinishActivity(info, true);
		}
		#endregion VoidPurchase

		#region Private Members
		protected void Search()
		{
		}

		private void DisplaySummery()
		{
			// Posted work can run after the activity is gone, so it returns early instead of
			// touching views that no longer exist.
			if (!IsAlive || IsRecyclingOrRecycled) return;


			// Update screen elements
			value.Text = this.Value.DecimalText(ApplicationInformation.Resources["$Value.Points.Singular"], ApplicationInformation.Resources["$Value.Points.Plural"]);
			name.Text = this.UserFullName;
			email.Text = this.UserEmail;
			level.Text = this.dictLevels.TryGetValue(AuthorizationLevel);
		}

		private void LoadAccountInfo()
		{
			// Without a user id, nothing is loaded and the fields keep their defaults. Only a log
			// entry records the failure.
			var applicationUserId = this.ApplicationItem.TryGet<Guid>(VoidExchange.ApplicationUserIdKeyName, Guid.Empty);
			if (applicationUserId == Guid.Empty)
			{
				var logEntry = Logger.Error("No Guid id. Activity terminating.");
				return;
			}
			this.ApplicationUserId = applicationUserId;

			// Get information about this account.

			var accountService = ServiceHelper.Resolve<IAccountService>();

			var resultData = accountService.GetUserAccountInfo(MitaDex.Current.Id, applicationUserId);

			if (resultData != null)
			{
				if (resultData.Tables.Contains(DataKeys.MessageTable))
				{
					using (var messageTable = resultData.Tables[DataKeys.MessageTable])
					{
						var usersCount = messageTable.GetValue("@dr_user_count");
						// The value read from "@dr_user_count" is snapped to a level key with
						// GetClosestKey, so it always matches a role entry unless it is below 1.
						this.AuthorizationLevel = this.GetClosestKey(usersCount.AsInt());

						var fn = messageTable.GetValue("@dr_first_name");
						this.UserFullName = fn.AsString();

						var e = messageTable.GetValue("@dr_email");
						this.UserEmail = e.AsString();

						var vp = messageTable.GetValue("@dr_value_points");
						this.Value = vp.AsInt();
					}

					// We now have all of the information for this participant.
					this.RefreshSummary();

					return;
				}

			}
			// Something went wrong
			this.ShowMessage(ApplicationInformation.Resources[ResourceKeys.ApplicationName], ApplicationInformation.Resources["This email address could not be validated.  Please reenter the email address."], null, null);
		}
		#endregion Private Members
	}
}
