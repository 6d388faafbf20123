/*
 * Shows an admin screen for one user and lets the signed-in user change that user's balance and
 * authorization level. GetUserInfo runs on a background task and fills the user's id, name, email,
 * level and balance; RefreshDisplay then draws them on the UI thread. Each resume rebuilds an
 * amount spinner with a confirm button and shows or hides the level, history and push-message
 * buttons by the signed-in user's Boss and Manager authorization. Both update calls read a result
 * table whose key 0 means success, then reload the user info. All updates use ApplicationUserId,
 * which stays empty until GetUserInfo has stored it.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using Android.Graphics;
using Pelvedor;

namespace A
{
    /// <summary>
    /// Screen for one user's account: the spinner changes the balance, a list dialog changes the
    /// level, and two buttons open the history screen and the push-message screen.
    /// </summary>
    internal sealed class AdminActivity 
        : 
        DwActivity
    {
        protected NumberSpinnerWidget GradeSpinner;
        /// <summary>
        /// Maps each selectable level number to its display text. The list dialog shows the values
        /// in insertion order, and GetMatchingSelectedValue rounds a stored level down to one of
        /// these keys.
        /// </summary>
        private Dictionary<int, string> GradeDescriptions;
        /// <summary>
        /// Created on the first history request and reused after that; only its UserId argument is
        /// refreshed on each call.
        /// </summary>
        private DwApplicationItem _historyItem;
        /// <summary>
        /// Cached result of getBonusConfigItem, so the application items are searched only once per
        /// activity.
        /// </summary>
        private DwApplicationItem _SystemConfigItem;

        public AdminActivity() : base(2130903077, 2131427447)
        {
            GradeDescriptions = new Dictionary<int, string>
            {
                { 1, K.U[141] },
                { 10, K.U[117] },
                { 20, K.U[91] },
                { 25, K.U[96] },
                { 30, K.U[100] },
            };
        }

        /// <summary>
        /// Constructor the Android runtime calls with an existing native handle. It builds the same
        /// grade map, so the map exists whichever constructor creates the activity.
        /// </summary>
        public AdminActivity(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) 
        {
            GradeDescriptions = new Dictionary<int, string>
            {
                { 1, K.U[141] },
                { 10, K.U[117] },
                { 20, K.U[91] },
                { 25, K.U[96] },
                { 30, K.U[100] },
            };
        }


        [MitaDexElementAttribute(2131427476)]
        protected ScrollView ScrollView { get; set; }

        [MitaDexElementAttribute(2131427450)]
        protected LinearLayout Content { get; set; }

        [MitaDexElementAttribute(2131427477)]
        protected TextView name { get; set; }

        [MitaDexElementAttribute(2131427478)]
        protected TextView email { get; set; }

        [MitaDexElementAttribute(2131427482)]
        protected TextView level { get; set; }

        [MitaDexElementAttribute(2131427479)]
        protected TextView value { get; set; }

        [MitaDexElementAttribute(2131427483)]
        protected LinearLayout spinner { get; set; }

        [MitaDexElementAttribute(2131427485)]
        protected DWButton btnChangeLevel { get; set; }

        [MitaDexElementAttribute(2131427484)]
        protected DWButton btnHistory { get; set; }

        [MitaDexElementAttribute(2131427486)]
        protected DWButton btnSendPushMessage { get; set; }

        protected DWButton btnConfirm { get; set; }


        protected override void OnResume()
        {
            base.OnResume();
            RebateEntry();
        }

        /// <summary>
        /// Rebuilds the spinner area, starts loading the user, then waits for two authorization
        /// checks before setting up the role buttons. GetUserInfo is not awaited, so the user data
        /// loads while the checks run.
        /// </summary>
        private async void RebateEntry()
        {
            var background = new Color(0, 0, 0, 20);

            if (GradeSpinner != null)
                spinner.RemoveView(GradeSpinner);
            if (btnConfirm != null)
                spinner.RemoveView(btnConfirm);

            // Fill Values
            GradeSpinner = new NumberSpinnerWidget(Context, ApplicationItem.Theme);
            GradeSpinner.ValueChanged += UpdateSpinnerCaption;
            // Boss users get no upper limit; others are capped by the configured maximum (see
            // Max).
            GradeSpinner.MaxValue = Max;

            btnConfirm = new DWButton(Context, ApplicationItem.Theme);
            btnConfirm.Text = K.U[10];
            btnConfirm.Pressed += btnConfirm_Click;
            btnConfirm.SetHeight(38.Ios());
            
            btnConfirm.SetMargins(20, 5, 20, 5);

            // OnResume calls this method again each time. The previous spinner and confirm button
            // are removed above, so this layout holds only one of each.
            spinner.SetBackgroundDrawable(AndroidExtensions.CreateGradientDrawable(background, 2, 0f, new Color[] { background, background }));

            spinner.AddView(GradeSpinner, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent
            , LinearLayout.LayoutParams.WrapContent));

            spinner.AddView(btnConfirm, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent
            , 38.Ios()));

            UpdateSpinnerCaption();
            // Fire-and-forget: the returned task is dropped, and the loaded values reach the
            // screen through RefreshDisplayOnUiThread.
            GetUserInfo();

            // The two checks run one after the other. Only their results are used below, inside
            // UiThread.Run.
            bool isBoss = await MRT.MitaDex.UT.CheckAuthorization(AllEnums.AuthorizationLevel.Boss, true);
            bool isManager = await MRT.MitaDex.UT.CheckAuthorization(AllEnums.AuthorizationLevel.Manager, true);

            UiThread.Run(delegate
            {
                if (isBoss)
                {
                    btnChangeLevel.NotDestroyed(delegate (DWButton button)
                    {
                        button.Text = K.U[81];
                        button.Visibility = ViewStates.Visible;
                        // Removing the handler before adding it keeps one subscription, even
                        // though every resume runs this code again on the same button.
                        button.Pressed -= ChangeLevel;
                        button.Pressed += ChangeLevel;
                        button.SetHeight(38.Ios());
                        button.SetMargins(20, 0, 20, 10);
                    });
                    btnHistory.NotDestroyed(delegate (DWButton button)
                    {
                        button.Text = K.U[96];
                        button.Visibility = ViewStates.Visible;
                        button.Pressed -= btnHistory_Click;
                        button.Pressed += btnHistory_Click;
                        button.SetHeight(38.Ios());
                        button.SetMargins(20, 0, 20, 10);
                    });
                }
                else
                {
                    btnChangeLevel.NotDestroyed(delegate (DWButton button)
                    {
                        return button.Visibility = ViewStates.Gone;
                    });
                    btnHistory.NotDestroyed(delegate (DWButton button)
                    {
                        return button.Visibility = ViewStates.Gone;
                    });
                }

                // The manager branch returns early, so the hide step below runs only for
                // non-managers.
                if (isManager)
                {
                    btnSendPushMessage.NotDestroyed(delegate (DWButton button)
                    {
                        button.Text = K.U[0];
                        button.Visibility = ViewStates.Visible;
                        button.Pressed -= btnSendPushMessage_Click;
                        button.Pressed += btnSendPushMessage_Click;
                        button.SetHeight(38.Ios());
                        button.SetMargins(20, 0, 20, 10);
                    });
                    return;
                }

                btnSendPushMessage.NotDestroyed(delegate (DWButton button)
                {
                    return button.Visibility = ViewStates.Gone;
                });
            });
        }

        void btnSendPushMessage_Click(object sender, EventArgs e)
        {
            ShowMessageRelatedTo();
        }

        void btnHistory_Click(object sender, EventArgs e)
        {
            btnHistory_Dialog();
        }

        /// <summary>
        /// Shows the selected amount with its unit next to the spinner.
        /// </summary>
        private void UpdateSpinnerCaption()
        {
            GradeSpinner.Caption = " " + (GradeSpinner.SelectedValue != 1 ? K.U[0] : K.U[0]);
        }

        void ChangeLevel(object sender, EventArgs e)
        {
            // Shows the grade texts in dictionary order. GradeSelected gets the tapped index back
            // and maps it to a key.
            Dialogs.ShowList(Activity, K.U[81], GradeSelected, GradeDescriptions.Values.ToArray());
        }

        async void GradeSelected(object sender, DialogClickEventArgs e)
        {
            // Finds the key by matching the tapped text. For example, index 2 selects the third
            // value, which maps to key 20.
            var selectedItem = GradeDescriptions.FirstOrDefault(delegate (KeyValuePair<int, string> item)
            {
                return string.Equals(item.Value, GradeDescriptions.Values.ElementAt(e.Which));
            });

            int selectedLevel = selectedItem.Key;
            // The label and AuthorizationLevel change before the server call, so the new level
            // shows while the request runs.
            level.Text = GradeDescriptions[selectedLevel];
            AuthorizationLevel = selectedLevel;
            ShowActivityIndicator(null);

            await UpdateAuthorizationLevel((AllEnums.AuthorizationLevel)AuthorizationLevel);
            HideActivityIndicator();
        }

        async void btnConfirm_Click(object sender, EventArgs e)
        {
            // A zero amount would leave the balance unchanged, so the tap is ignored.
            if (GradeSpinner.SelectedValue == 0) return;

            // The spinner is disabled during the update and then reset to 0. This keeps a second
            // confirm from sending the same amount while the first request is still running.
            GradeSpinner.SetEnabled(false, false);

            ShowActivityIndicator(null);
            await UpdateAccount(GradeSpinner.SelectedValue);

            HideActivityIndicator();
            GradeSpinner.SetEnabled(true, false);
            GradeSpinner.SelectedValue = 0;
            UpdateSpinnerCaption();
        }

        private void RefreshDisplayOnUiThread()
        {
            UiThread.Run(RefreshDisplay);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            name.ApplyBodyTheme(ApplicationItem.Theme, "");
            name.TextSize = 24f;
            name.SetTextColor(ApplicationItem.Theme.TitleColor);

            email.ApplyBodyTheme(ApplicationItem.Theme, "");
            email.TextSize = 15f;
            email.SetTextColor(ApplicationItem.Theme.TitleColor);

            level.ApplyBodyTheme(ApplicationItem.Theme, "");
            level.TextSize = 15f;
            level.SetTextColor(ApplicationItem.Theme.TitleColor);

            value.ApplySubTitleTheme(ApplicationItem.Theme, TypefaceStyle.Bold, "");
            value.TextSize = 18f;
            value.SetTextColor(ApplicationItem.Theme.BodyColor);
        }

        /// <summary>
        /// Rounds a stored level down to the nearest grade key. For example, a raw value of 22
        /// keeps 1, 10 and 20, whose distances are 21, 12 and 2, so the result is 20. A value below
        /// 1 matches no key, and FirstOrDefault then returns 0.
        /// </summary>
        private int GetMatchingSelectedValue(int rawLevel)
        {
            return GradeDescriptions.Keys.Where(delegate (int key)
            {
                return key <= rawLevel;
            })
            .OrderBy(delegate (int key)
            {
                return Math.Abs(key - rawLevel);
            })
            .FirstOrDefault();
        }

        #region Update Admin Level
        protected Guid ApplicationUserId { get; set; }

        protected string UserFullName { get; set; }

        protected string UserEmail { get; set; }

        protected int Value { get; set; }

        protected int AuthorizationLevel { get; set; }

        /// <summary>
        /// Upper limit for the spinner. Boss users get int.MaxValue. Other users get the
        /// MaxAuthorisation value of the config item, and a value of zero or less also means
        /// int.MaxValue.
        /// </summary>
        protected int Max
        {
            get
            {
                if (MRT.MitaDex.UT.HasAuthorization(AllEnums.AuthorizationLevel.Boss, true))
                    return int.MaxValue;

                var bonusMax = getBonusConfigItem()["MaxAuthorisation"].ToInt();
                if (bonusMax <= 0)
                    bonusMax = int.MaxValue;
                return bonusMax;
            }

        }

        /// <summary>
        /// Opens the push-message screen for this user. It passes the user's id as a string and the
        /// full name as item values, and keeps the screen out of history.
        /// </summary>
        protected void ShowMessageRelatedTo()
        {
            DwApplicationItem appItem = ApplicationItem.CreateChild(K.U[0], typeof(SendPushMessageActivity));

            appItem["UserGuid"] = ApplicationUserId.ToString();
            appItem["UserFullName"] = UserFullName;
            appItem.SetValue("NoHistory", true);
            ShowWidget(appItem, withNoHistory: true);
        }

        /// <summary>
        /// The UserId argument is set again on every call because the item is cached while the user
        /// id can change after a reload.
        /// </summary>
        protected void btnHistory_Dialog()
        {
            if (_historyItem == null)
            {
                _historyItem = ApplicationItem.CreateChild(K.U[96], typeof(AdminHistoryActivity));
                _historyItem.Widget = "brebateadminhistormanager";
            }
            _historyItem.Arguments["UserId"] = ApplicationUserId;
            ShowWidget(_historyItem, withNoHistory: true);
        }

        void RefreshDisplay()
        {
            // Posted callbacks can arrive after the activity or its root view is gone. Writing to
            // the views then is skipped.
            if (this.IsDestroyed() || base.RootView.IsNullOrDisposed()) return;

            value.Text = Value.FormatAmount(K.U[0], K.U[0]);
            name.Text = UserFullName;
            email.Text = UserEmail;
            level.Text = GradeDescriptions.Get(AuthorizationLevel);
        }

        /// <summary>
        /// Reads from the database all the information related to the user, and updates object
        /// </summary>
        /// <returns></returns>
        private Task GetUserInfo()
        {
            // Runs on a thread-pool thread. View updates are therefore posted through
            // RefreshDisplayOnUiThread instead of made here.
            return Task.Run(delegate 
            {
                // Get current user guid
                var userId = ApplicationItem.GetValue(K.U[0], System.Guid.Empty);
                // With no user id there is nothing to load. The error is logged, and
                // ApplicationUserId keeps its earlier value.
                if (userId == System.Guid.Empty)
                {
                    Logger.Error(K.U[162]);
                    return;
                }
                ApplicationUserId = userId;

                var busLogic = TinyIoCContainer.Current.Resolve<IBusinessLogic>();
                var authorizationItem = busLogic.GetUserAccountInfo(MRT.MitaDex.UT.Id, userId);

                if (authorizationItem != null && authorizationItem.Tables.Contains(NewConstants.TABLE_RESULT))
                {
                    using (var dataTable = authorizationItem.Tables[NewConstants.TABLE_RESULT])
                    {
                        var newLocal = dataTable.GetFirstValue(Constants.AUTHORIZATION_LEVEL);
                        // The raw level is rounded down to a grade key, so RefreshDisplay can find
                        // a description for it.
                        AuthorizationLevel = GetMatchingSelectedValue(newLocal.ToInt());

                        var newLocal2 = dataTable.GetFirstValue(Constants.USERFULLNAME);
                        UserFullName = newLocal2.ToSafeString();

                        var newLocal3 = dataTable.GetFirstValue(Constants.USEREMAIL);
                        UserEmail = newLocal3.ToSafeString();

                        var newLocal4 = dataTable.GetFirstValue(Constants.BALANCE);
                        Value = newLocal4.ToInt();
                    }

                    // Setup User Widget
                    RefreshDisplayOnUiThread();

                    return;
                }

                // Reached when the call returns null or has no result table. The properties keep
                // their earlier values.
                base.ShowWarning(K.U[0], K.U[0], null, null);
            });
        }
        #endregion


        /// <summary>
        /// Gets the admin settings object.
        /// </summary>
        /// <returns></returns>
        private DwApplicationItem getBonusConfigItem()
        {
            // Get the item for this configuration
            if (_SystemConfigItem == null)
            {
                // Searches the application items for the first one whose widget type is the rebate
                // configuration. If none is found, this screen's own item is used, and Max then
                // reads MaxAuthorisation from it.
                var configItem = MRT.MitaDex.UT.Application.Items.FirstOrDefault(IsBonusConfigItem);
                if (configItem != null)
                    _SystemConfigItem = configItem;
                else
                    // Configuration item not found.
                    _SystemConfigItem = ApplicationItem;
            }

            return _SystemConfigItem;
        }

        private static bool IsBonusConfigItem(DwApplicationItem item)
        {
            return Conversions.ToWidgetType(item.WidgetId) == AllEnums.WidgetCode.RebateConfiguration;
        }

        /// <summary>
        /// Credits the user's account with the given amount, and reloads the user information.
        /// </summary>
        /// <returns>Whether the account was updated.</returns>
        /// <param name="amount">The amount; a debit never takes the balance below zero.</param>
        protected Task<bool> UpdateAccount(int amount)
        {
            // Limits a debit to the current balance. For example, with Value 30 and amount -50,
            // the amount becomes -30 and the balance ends at 0. The limit uses the Value loaded
            // last, not a fresh balance.
            if (Value + amount < 0)
                amount = -Value;

            var busLogic = TinyIoCContainer.Current.Resolve<IBusinessLogic>();
            return Task.Run<bool>(delegate
            {
                var dataSet = busLogic.UpdateAccount(ApplicationUserId, amount);
                // If no usable result comes back, a notification request carrying the user id and
                // amount is sent, a warning is shown, and the method reports failure.
                if (dataSet == null || !dataSet.Tables.Contains(NewConstants.TABLE_RESULT))
                {
                    var notifications = TinyIoCContainer.Current.Resolve<INotificationService>();
                    var request = new NotificationRequest(
                        string.Format(
                            K.U[0],
                            amount.FormatAmount(K.U[0], K.U[0]),
                            UserFullName),
                        string.Format("{0} {1}", ApplicationUserId, amount));
                    // Marks the notification as one that expects a result. Its second text holds
                    // the user id and amount separated by a space.
                    request.IsExpectingResult = true;
                    notifications.Send(request);
                    ShowWarning(K.U[0], K.U[0], null, null);
                    return false;
                }

                using (var t = dataSet.Tables[NewConstants.TABLE_RESULT])
                {
                    int result = t.GetFirstValue(Constants.KEY).ToInt();
                    // Key 0 means success. The display is redrawn at once, and GetUserInfo then
                    // reloads the stored balance and redraws again when it finishes.
                    if (result == 0)
                    {
                        RefreshDisplayOnUiThread();
                        GetUserInfo();
                        return true;
                    }

                    // Any other key shows the server's message from the result table and returns
                    // false.
                    ShowWarning(K.U[0], t.GetFirstValue(Constants.MESSAGE).ToSafeString(), null, null);
                }
                return false;
            });
        }

        /// <summary>
        /// Change admin level
        /// </summary>
        /// <returns></returns>
        /// <param name="grade">Grade.</param>
        protected Task<bool> UpdateAuthorizationLevel(AllEnums.AuthorizationLevel grade)
        {
            return Task.Run<bool>(delegate
            {
                // Sends the grade as its integer value. The grade comes from a key of
                // GradeDescriptions, so the lookup in the success message below finds it.
                var dataset = MRT.MitaDex.UT.UpdateAuthorizationLevel(ApplicationUserId, (int)grade);
                if (dataset == null || !dataset.Tables.Contains(NewConstants.TABLE_RESULT))
                {
                    ShowWarning(K.U[0],
                        K.U[0],
                        null,
                        null);
                    return false;
                }

                using (var t = dataset.Tables[NewConstants.TABLE_RESULT])
                {
                    int key = t.GetFirstValue(Constants.KEY).ToInt();
                    // On success the confirmation shows the user's name and the new grade text.
                    // The user info is then reloaded as in UpdateAccount.
                    if (key == 0)
                    {
                        ShowWarning(K.U[0], string.Format(K.U[0],
                                      UserFullName,
                                      GradeDescriptions[(int)grade]),
                                      null,
                                      null);
                        RefreshDisplayOnUiThread();
                        GetUserInfo();
                        return true;
                    }

                    ShowWarning(K.U[0],
                        t.GetFirstValue(Constants.MESSAGE).ToSafeString(),
                        null,
                        null);
                    return false;
                }
            });
        }

    }

}
