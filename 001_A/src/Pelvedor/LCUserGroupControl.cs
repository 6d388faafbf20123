/*
 * Gates locked content behind a user check, showing an Unlock button and a status label. Its code
 * matches LCAuthorizationControl line for line. The full constructor builds the layout and unlocks
 * right away when the stored user qualifies, and a tap first awaits the account service's role
 * check and then runs Unlock again. The label always shows the outcome of the last attempt.
 */
using System;
using Android.Widget;
using Android.Views;
using Pelvedor.Services;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using Environment = Pelvedor.Environment;

namespace Pelvedor
{
	class LCUserGroupControl : LCUnlockControl
	{
		DWButton unlockButton;
		DWLabel lblMessage;

        /// <summary>
        /// Initialize reads unlockController.Activity, so the controller is assigned first. The
        /// Unlock call at the end uses an empty ArgumentStore.
        /// </summary>
        public LCUserGroupControl (ContentLock lockInstance, LCUnlockController unlockController) : base(lockInstance)
		{
			Arg.NotNull("lockInstance", lockInstance);
			Arg.NotNull("unlockController", unlockController);
            this.ContentLock = lockInstance;
            this.unlockController = unlockController;

            Initialize();

            Unlock(new ArgumentStore());
		}

		/// <summary>
		/// Lays out a full-size vertical body with the button above the label, both full width with
		/// 10-unit margins.
		/// </summary>
		internal override void Initialize ()
		{
			LinearLayout mBody = new LinearLayout(base.Context);
			mBody.MatchParent(width: true, height: true);
			mBody.Orientation  = Orientation.Vertical;

			this.unlockButton  = new DWButton(this.unlockController.Activity);
			this.unlockButton.SetText(L.S["Unlock"], TextView.BufferType.Normal);

            this.unlockButton.OnClick += this.HandleUnlockContent;

			LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.Top
			};

			layoutParams.SetMargins(10, 10, 10, 10);
			this.unlockButton.LayoutParameters = layoutParams;
			this.unlockButton.Gravity          = GravityFlags.Center;
			mBody.AddView(this.unlockButton);

			lblMessage = new DWLabel(this.unlockController.Activity);
			lblMessage.TextAlignment = global::Android.Views.TextAlignment.Center;
			lblMessage.SetTextColor(Theme.BodyColor);
			LinearLayout.LayoutParams layoutParams2 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.Bottom
			};

			layoutParams2.SetMargins(10, 10, 10, 10);
			lblMessage.LayoutParameters = layoutParams2;
			lblMessage.Gravity          = GravityFlags.Center;
			mBody.AddView(lblMessage);

			AddView(mBody);
		}

		internal override void CleanUp ()
		{
		}

        /// <summary>
        /// Skips the layout and the controller, so Unlock on an instance built this way has no
        /// label to write to.
        /// </summary>
        public LCUserGroupControl (ContentLock instance) : base(instance)
        {

        }

        /// <summary>
        /// Returns true only when a user with a non-empty account id exists and the user-bound lock
        /// accepts the arguments. Both other paths return false with a message.
        /// </summary>
        internal override bool Unlock(ArgumentStore arguments)
        {
            Arg.NotNull("arguments", arguments);

            var user = AppData.Services.IApplicationSettingsService.LoadApplicationUser();

            if (user == null || user.AccountId == Guid.Empty)
            {
                UpdateLabel(L.S["Please login to unlock this content."]);
                return false;
            }

            if (this.ContentLock.UserBoundLock.TryToUnlock(arguments))
            {
                UpdateLabel(string.Empty);
                // The content lock is unlocked only after TryToUnlock has succeeded on the same
                // arguments.
                this.ContentLock.Unlock(arguments);
                return true;
            }

            UpdateLabel(L.S["You're not authorized to see the content of this block. Please contact the app owner."]);
            return false;
        }

		/// <summary>
		/// The awaited role check may change the account state that Unlock reads next, but its
		/// return value is discarded.
		/// </summary>
		private async void HandleUnlockContent(object sender, EventArgs e)
		{
			await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Environment.AuthorizationLevel.Authorized, true, "application");
            Unlock(new ArgumentStore());
        }

		/// <summary>
		/// Goes through UIManager.Execute because this can run after an await.
		/// </summary>
		private void UpdateLabel(string message)
		{
			UIManager.Execute(() =>
				{
					lblMessage.Text = message;
				});
		}
	}
}
