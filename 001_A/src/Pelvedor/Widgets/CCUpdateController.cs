/*
 * Lets staff view one customer's loyalty account and change it: add or remove points, change the
 * authorization level, view history, or send a push message. SetupControls builds the points
 * spinner and confirm button in code, loads the customer on a background task, and shows the
 * role-gated buttons once the role checks finish. GetCustomerInfo, UpdateUserValue and
 * UpdateUserLevel all call the usage service off the UI thread. Each stores its results in the
 * shared properties, and UpdateCustomerInfo copies those properties to the labels on the UI
 * thread. A successful change triggers a fresh GetCustomerInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using L = System.L;
using Pelvedor.Framework;
using MitaDex;

using Pelvedor.UI;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.Widgets
{
	class CCUpdateController : WidgetBase
	{
		/// <summary>
		/// Maps numeric levels to localized names. The same map supplies the choices in the level
		/// dialog, the label text, and the known steps ToKnownLevel snaps to.
		/// </summary>
		Dictionary<Int32, String> AuthorizationLevelDisplayNames = new Dictionary<int, string> 
		{
			{ 1, L.S["Registered"]},
			{ 10, L.S["Customer"]},
			{ 20, L.S["Employee"]},
			{ 25, L.S["Manager"]},
			{ 30, L.S["Boss"]}
		};

		[AMLayoutID(Resource.Id.btnFB_7f08015f)]
		protected ScrollView ScrollView { get; set; }

		[AMLayoutID(Resource.Id.linContent_7f0800f9)]
		protected LinearLayout Content { get; set; }

		[AMLayoutID(Resource.Id.btnStore_7f080133)]
		protected TextView name { get; set; }

		[AMLayoutID(Resource.Id.btnEmail_7f0800a8)]
		protected TextView email { get; set; }

		[AMLayoutID(Resource.Id.level_7f0800e3)]
		protected TextView level { get; set; }

		[AMLayoutID(Resource.Id.wvContent_7f0801d5)]
		protected TextView value { get; set; }

		[AMLayoutID(Resource.Id.spinner_7f08017b)]
		protected LinearLayout spinner { get; set; }

		/// <summary>
		/// Created in SetupControls rather than bound from the layout; its Value is the signed
		/// number of points to apply.
		/// </summary>
		protected DWSpinner spin;

		[AMLayoutID(Resource.Id.btnChangeLevel_7f080075)]
		protected DWButton btnChangeLevel { get; set; }

		[AMLayoutID(Resource.Id.btnSendPushMessage_7f0801d9)]
		protected DWButton btnHistory { get; set; }

		[AMLayoutID(Resource.Id.btnSendPushMessage_7f08016e)]
		protected DWButton btnSendPushMessage { get; set; }

        /// <summary>
        /// Built in code and placed inside the spinner container, under the spinner.
        /// </summary>
        protected DWButton btnConfirm { get; set; }

		/// <summary>
		/// Created on first use in ShowAccountHistory and reused after that; only its
		/// ApplicationUserId argument is refreshed.
		/// </summary>
		ApplicationItem accountHistoryChild;
		/// <summary>
		/// Cache for GetCustomerCardApplicationItem; once set, it is never looked up again.
		/// </summary>
		ApplicationItem customerCardAppItem;

		public CCUpdateController() : base(2131361829, Resource.Id.pageContainerList)
		{}

		public CCUpdateController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{}

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            SetupControls();
        }

        /// <summary>
        /// Runs on every widget start. The spinner's maximum comes from MaxRewardedPoints.
        /// GetCustomerInfo is started without waiting, so the two role checks run while the
        /// customer loads. The button setup goes through UIManager.Execute because it runs after an
        /// await.
        /// </summary>
        async void SetupControls()
        {
			var lightGray = new Color(0, 0, 0, 20);
            spin = new DWSpinner(Context, ApplicationItem.Style);
            spin.OnValueChanged += HandleStepperValueChanged;
			spin.MaxValue = MaxRewardedPoints;
            btnConfirm = new DWButton(Context, ApplicationItem.Style);
            btnConfirm.Text = L.S["Confirm"];
            btnConfirm.OnClick += HandleConfirmButtonClicked;
			btnConfirm.SetHeight(38.Ios());
			btnConfirm.SetMargins(20, 5, 20, 5);
			spinner.SetBackgroundDrawable(AndroidExtensions.CreateGradient(lightGray, 2, 0, new[] { lightGray, lightGray }));
			spinner.AddView(spin, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            spinner.AddView(btnConfirm, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 38.Ios()));
            // Called once by hand so the unit text is set before the user touches the spinner.
            HandleStepperValueChanged();

            GetCustomerInfo();

            var isManager = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Environment.AuthorizationLevel.Manager, true, "application");
            var isBoss = await AppData.Services.IApplicationUserAccountService.IsInRoleAsync(Environment.AuthorizationLevel.Boss, true, "application");

            UIManager.Execute(() =>
            {
                if (isManager)
                {
                    btnChangeLevel.NotDestroyed(b =>
                    {
                        b.Text = L.S["Change authorization level"];
                        b.Visibility = ViewStates.Visible;
                        // Removing the handler before adding it keeps exactly one subscription,
                        // even when SetupControls runs again on a later start.
                        b.OnClick -= HandleChangeAuthorizationLevelButtonClicked;
                        b.OnClick += HandleChangeAuthorizationLevelButtonClicked;
                        b.SetHeight(38.Ios());
                        b.SetMargins(20, 0, 20, 10);
                    });

                    btnHistory.NotDestroyed(b =>
                    {
                        b.Text = L.S["History"];
                        b.Visibility = ViewStates.Visible;
                        b.OnClick -= HandleHistoryButtonClicked;
                        b.OnClick += HandleHistoryButtonClicked;
                        b.SetHeight(38.Ios());
                        b.SetMargins(20, 0, 20, 10);
                    });
                }
                else
                {
                    btnChangeLevel.NotDestroyed(b => b.Visibility = ViewStates.Gone);
                    btnHistory.NotDestroyed(b => b.Visibility = ViewStates.Gone);
                }

                if (isBoss)
                {
                    btnSendPushMessage.NotDestroyed(b =>
                    {
                        b.Text = L.S["Send push message"];
                        b.Visibility = ViewStates.Visible;
                        b.OnClick -= HandleSendPushMessageClicked;
                        b.OnClick += HandleSendPushMessageClicked;
                        b.SetHeight(38.Ios());
                        b.SetMargins(20, 0, 20, 10);
                    });
                }
                else
                {
                    btnSendPushMessage.NotDestroyed(b => b.Visibility = ViewStates.Gone);
                }
            });
        }

        void HandleSendPushMessageClicked(Object sender, EventArgs e)
        {
            SendPushMessage();
        }

        void HandleHistoryButtonClicked(Object sender, EventArgs e)
        {
            ShowAccountHistory();
        }

        /// <summary>
        /// Picks the singular unit only for exactly one, so a value of 1 shows "1 Point" and 5
        /// shows "5 Points".
        /// </summary>
        void HandleStepperValueChanged()
        {
            spin.AmountFormat = "{0} " + (spin.Value == 1 ? L.S["Point"] : L.S["Points"]);
        }

        void HandleChangeAuthorizationLevelButtonClicked(Object sender, EventArgs e2)
        {
            // The choices are the map's values in enumeration order;
            // HandleAuthorizationLevelSelected reads that same order back by index.
            DWAlertView.ChooseDialog(Activity, L.S["Change authorization level"], HandleAuthorizationLevelSelected, AuthorizationLevelDisplayNames.Values.ToArray());
        }

        async void HandleAuthorizationLevelSelected(Object sender, DialogClickEventArgs e)
        {
            // Turns the tapped index into a name with ElementAt and then finds the key holding
            // that name. With the map as declared, choice 2 is Employee, which gives level 20.
            AuthorizationLevel = AuthorizationLevelDisplayNames.FirstOrDefault(i => String.Equals(i.Value, AuthorizationLevelDisplayNames.Values.ElementAt(e.Which))).Key;
            level.Text = AuthorizationLevelDisplayNames[AuthorizationLevel];

            ShowActivityIndicator(null);
            // The level is shown in the label before the server call, and it stays there even if
            // the update reports a failure.
            await UpdateUserLevel((Environment.AuthorizationLevel)AuthorizationLevel);
            HideActivityIndicator();
        }

        async void HandleConfirmButtonClicked(Object sender, EventArgs e)
        {
			// A zero amount sends nothing.
			if (spin.Value == 0)
				return;
			
            btnConfirm.Enabled = false;
            // The spinner is hidden while the request runs and comes back reset to 0, with its
            // unit text recomputed.
            spin.SetVisible(false, false);
            ShowActivityIndicator(null);
            await UpdateUserValue(spin.Value);
            HideActivityIndicator();
            spin.SetVisible(true, false);
            // The button stays disabled until the request returns, so a double tap cannot resend the
            // same amount.
            spin.Value = 0;
            HandleStepperValueChanged();
            btnConfirm.Enabled = true;
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

			// Name, email and level use the title colour at sizes 24, 15 and 15; the points
			// balance is bold at 18 in the body colour.
			name.SetFont(ApplicationItem.Style);
            name.TextSize = 24;
            name.SetTextColor(ApplicationItem.Style.TitleColor);

			email.SetFont(ApplicationItem.Style);
            email.TextSize = 15;
            email.SetTextColor(ApplicationItem.Style.TitleColor);

			level.SetFont(ApplicationItem.Style);
            level.TextSize = 15;
            level.SetTextColor(ApplicationItem.Style.TitleColor);

			value.SetFont(ApplicationItem.Style, TypefaceStyle.Bold);
			value.TextSize = 18;
            value.SetTextColor(ApplicationItem.Style.BodyColor);
        }

        /// <summary>
        /// Returns the highest known level that is not above the given one. For example, 22 gives
        /// 20 and 30 gives 30. Below 1 no key qualifies, so FirstOrDefault gives 0, which is not in
        /// the map.
        /// </summary>
        Int32 ToKnownLevel(Int32 level)
        {
            var adjustedLevel = AuthorizationLevelDisplayNames.Keys.Where(i => i <= level).OrderBy(i => Math.Abs(i - level)).FirstOrDefault();

            return adjustedLevel;
        }

        /// <summary>
        /// Filled by GetCustomerInfo and read by the update methods and UpdateCustomerInfo; Value
        /// is the customer's current point balance.
        /// </summary>
        protected Guid ApplicationUserId { get; set; }
        protected String UserFullName { get; set; }
        protected String UserEmail { get; set; }
        protected Int32 Value { get; set; }
        protected Int32 AuthorizationLevel { get; set; }

        /// <summary>
        /// A Boss has no cap. Everyone else gets LimitAwardedPoints from the loyalty card item, and
        /// zero, negative or missing values also mean no cap. For example, "50" gives 50 and "0"
        /// gives Int32.MaxValue.
        /// </summary>
        protected Int32 MaxRewardedPoints
        {
            get
            {
                if (AppData.Services.IApplicationUserAccountService.IsInRole(Environment.AuthorizationLevel.Boss, true, "application"))
                    return Int32.MaxValue;
					
                var limit = Global.DBInt(GetCustomerCardApplicationItem()["LimitAwardedPoints"]);
                if (limit <= 0)
                    limit = Int32.MaxValue;
				
                return limit;
            }
        }

        /// <summary>
        /// Reads the CustomerId argument, then fetches the account on the thread pool. Level, name,
        /// email and balance are taken from the first row of the Result table, and
        /// UpdateCustomerInfo then shows them. If the response has no Result table, the user sees
        /// an error message instead.
        /// </summary>
        Task GetCustomerInfo()
        {
            return Task.Run(() =>
            {
                var customerId = ApplicationItem.GetArgument<Guid>("CustomerId", Guid.Empty);
                // Without an ID the method stops early: ApplicationUserId keeps its earlier value
                // and no request is made.
                if (customerId == Guid.Empty)
                {
                    Log.Warning("No valid customer ID has been provided.");
                    return;
                }

                ApplicationUserId = customerId;
                var response = ServiceLocator.Default.Resolve<IPelvedorUsageService>().GetUserAccountInfo(AppData.MitaDex.DreamApp.Id, customerId);

                if (response is not null && response.Tables.Contains("Result"))
                {
                    using (var result = response.Tables["Result"])
                    {
                        AuthorizationLevel = ToKnownLevel(Global.DBInt(result.FirstField("AuthorizationLevel")));
                        UserFullName = Global.DBString(result.FirstField("Name"));
                        UserEmail = Global.DBString(result.FirstField("Email"));
                        Value = Global.DBInt(result.FirstField("Value"));
                    }
                    UpdateCustomerInfo();
                }
                else
                {
                    ShowMessage(L.S["Sorry, something went wrong"], L.S["We weren't able to retreive the customer information, maybe you are offline?"]);
                }
            });
        }

        /// <summary>
        /// Adjusts the balance by the amount and returns true on success. A negative amount that
        /// would go below zero is clamped to minus the balance: with a balance of 30 and an amount
        /// of -50, -30 is sent.
        /// </summary>
        protected Task<Boolean> UpdateUserValue(Int32 amount)
        {
            amount = Value + amount < 0 ? -Value : amount;
            var usageService = ServiceLocator.Default.Resolve<IPelvedorUsageService>();
            return Task.Run(() =>
            {
                // The service was resolved before Task.Run, so only the request itself runs on the
                // background thread.
                var response = usageService.UpdateAccount(ApplicationUserId, amount);

                // With no usable response, the call is queued as a janitor task so it can be tried
                // again later; the task description carries the amount, the user and the exact
                // call. The user is told the points will be assigned later, and the method returns
                // false.
                if (response is null || !response.Tables.Contains("Result"))
                {
                    var janitor = ServiceLocator.Default.Resolve<IJanitorService>();
                    janitor.EnqueueTask(new JanitorTask(String.Format("[CustomerCard] Assign {0} to {1}", amount.Display(L.S["point"], L.S["Points"]), UserFullName), String.Format("UpdateAccount([{0}], [{1}])", ApplicationUserId, amount)) { IsExpectingResult = true });
                    ShowMessage(L.S["Sorry, something went wrong"], L.S["The points couldn't be assigned to the customer, but we will keep trying to assign the points."]);
                    return false;
                }

                using (var result = response.Tables["Result"])
                {
                    // A Status of 0 means success. Any other status shows the server's Message
                    // text and returns false without changing local state.
                    if (Global.DBInt(result.FirstField("Status")) == 0) //success
                    {
                        UpdateCustomerInfo();
                        GetCustomerInfo(); // Refresh values, which actually does UpdateCustomerInfo() again when finished
                        return true;
                    }
                    else
                    {
                        ShowMessage(L.S["Sorry, something went wrong"], Global.DBString(result.FirstField("Message")));
                        return false;
                    }
                }
            });
        }

        /// <summary>
        /// Sets the level on the server and returns true on success. Unlike a points update, a
        /// failed request is not queued for retry; the user just sees an error message.
        /// </summary>
        protected Task<Boolean> UpdateUserLevel(Environment.AuthorizationLevel authorizationLevel)
        {
            return Task.Run(() =>
            {
                var response = AppData.Services.IPelvedorUsageService.UpdateAuthorizationLevel(ApplicationUserId, (Int32)authorizationLevel);

                if (response is null || !response.Tables.Contains("Result"))
                {
                    ShowMessage(L.S["Sorry, something went wrong"], L.S["The authorization level could not be assigned to this user."]);
                    return false;
                }

                using (var result = response.Tables["Result"])
                {
                    if (Global.DBInt(result.FirstField("Status")) == 0) //success
                    {
                        // The level is cast back to int to look up its display name, so it must be
                        // one of the map's keys.
                        ShowMessage(L.S[""], String.Format(L.S["You've changed the authorization of {0} to {1}."], UserFullName, AuthorizationLevelDisplayNames[(Int32)authorizationLevel]));
                        UpdateCustomerInfo();
                        GetCustomerInfo(); // Refresh values, which actually does UpdateCustomerInfo() again when finished
                        return true;
                    }
                    else
                    {
                        ShowMessage(L.S["Sorry, something went wrong"], Global.DBString(result.FirstField("Message")));
                        return false;
                    }
                }
            });
        }

        /// <summary>
        /// Uses the current application's item whose widget is the loyalty card. If there is none,
        /// it falls back to this widget's own item, so MaxRewardedPoints always has an item to
        /// read.
        /// </summary>
        ApplicationItem GetCustomerCardApplicationItem()
        {
            if (customerCardAppItem is null)
            {
                var item = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(x => Global.DBGuid(x.WidgetId) == Environment.Widgets.LoyaltyCard);

                if (item is not null)
                    customerCardAppItem = item;
                else
                    customerCardAppItem = ApplicationItem;
            }

            return customerCardAppItem;
        }

        /// <summary>
        /// Creates a new child each time, passing the user's ID and name, and sets
        /// ReturnOnCompletion so the modal closes when it is done.
        /// </summary>
        protected virtual void SendPushMessage()
        {
            var sendMessageModal = ApplicationItem.CreateChild(L.S["Send push message"], typeof(MNGSendPushMessageController));
            sendMessageModal["UserId"] = ApplicationUserId.ToString();
            sendMessageModal["UserName"] = UserFullName;
            sendMessageModal.AddArgument("ReturnOnCompletion", true);

            ShowChild(sendMessageModal);
        }

        protected virtual void ShowAccountHistory()
        {
            if (accountHistoryChild is null)
            {
                accountHistoryChild = ApplicationItem.CreateChild(L.S["History"], typeof(CCHistoryController));
                accountHistoryChild.Widget = "InternalCCAccountHistory";
            }

            // Set on every call, because the cached child may have been used for another customer
            // before.
            accountHistoryChild.Arguments["ApplicationUserId"] = ApplicationUserId;

            ShowChild(accountHistoryChild);
        }

        /// <summary>
        /// Marshals to the UI thread because the background tasks above call it.
        /// </summary>
        void UpdateCustomerInfo()
        {
            UIManager.Execute(() =>
            {
                // The tasks can finish after the widget is disposed or its view destroyed; in that
                // case the labels are left untouched.
                if (this.IsDisposed() || ContentView.IsDestroyed())
                    return;

                value.Text = Value.Display(L.S["Point"], L.S["Points"]);
                name.Text = UserFullName;
                email.Text = UserEmail;
                // GetOrDefault is used because ToKnownLevel can produce 0, which has no display
                // name.
                level.Text = AuthorizationLevelDisplayNames.GetOrDefault(AuthorizationLevel);
            });
        }
	}
}
