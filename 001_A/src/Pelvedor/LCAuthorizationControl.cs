/*
 * Shows an Unlock button above a message label for a content lock that needs an authorized,
 * logged-in user. The full constructor builds the layout and tries to unlock at once with empty
 * arguments, so a user who already qualifies never has to tap. A tap awaits a role check on the
 * account service and then runs the same Unlock path again. Unlock tells the outcome through the
 * label, which is updated through UIManager.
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
	class LCAuthorizationControl : LCUnlockControl
	{
		DWButton unlockButton;
		DWLabel lblMessage;

        /// <summary>
        /// The controller is stored before Initialize because Initialize creates the button and
        /// label with the controller's Activity.
        /// </summary>
        public LCAuthorizationControl (ContentLock lockInstance, LCUnlockController unlockController) : base(lockInstance)
        {
			Arg.NotNull("lockInstance", lockInstance);
			Arg.NotNull("unlockController", unlockController);
            this.ContentLock = lockInstance;
            this.unlockController = unlockController;

            Initialize();

            Unlock(new ArgumentStore());
		}

		/// <summary>
		/// Builds a vertical body that fills the parent. The button is placed at the top and the
		/// label at the bottom, each full width with 10-unit margins on every side.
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
        /// Builds no layout and sets no unlockController, so the label and button fields stay null
        /// on this path.
        /// </summary>
        public LCAuthorizationControl (ContentLock instance) : base(instance)
        {

        }

        /// <summary>
        /// Has three outcomes: no user or an empty account id asks for a login, a lock that accepts
        /// the arguments clears the label and unlocks, and anything else shows a not-authorized
        /// message.
        /// </summary>
        internal override bool Unlock(ArgumentStore arguments)
        {
            Arg.NotNull("arguments", arguments);

            var user = AppData.Services.IApplicationSettingsService.LoadApplicationUser();

            // An account id of Guid.Empty counts as not logged in, the same as having no user.
            if (user == null || user.AccountId == Guid.Empty)
            {
                UpdateLabel(L.S["Please login to unlock this content."]);
                return false;
            }

            // The user-bound lock checks the arguments first, and only on success is the content
            // lock itself unlocked.
            if (this.ContentLock.UserBoundLock.TryToUnlock(arguments))
            {
                UpdateLabel(string.Empty);
                this.ContentLock.Unlock(arguments);
                return true;
            }

            UpdateLabel(L.S["You're not authorized to see the content of this block. Please contact the app owner."]);
            return false;
        }

		/// <summary>
		/// Being async void, the tap returns before the role check ends, and the check's result is
		/// not read: Unlock decides the outcome on its own.
		/// </summary>
		private async void HandleUnlockContent(object sender, EventArgs e)
		{
			await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Environment.AuthorizationLevel.Authorized, true, "application");
            Unlock(new ArgumentStore());
        }

		/// <summary>
		/// Sets the text through UIManager.Execute so that a call from the awaited continuation
		/// still updates the label through the UI manager.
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
