/*
 * Shows one user's account details (name, email, authorization level and credit value) and lets
 * the viewer change that value or the user's level. On view setup, LoadApplicationDataAsync builds
 * the value picker and confirm button, starts LoadDataSet on a background task, and then shows or
 * hides the level, history and push-message buttons based on session authorization checks.
 * LoadDataSet reads the user id from the item arguments, fetches the account data set and fills
 * the cached properties, and ApplyLimits posts those properties to the labels on the UI thread.
 * The value and level changes each call a service inside Task.Run and read a status column, where
 * 0 means success. On success they repaint the labels and reload the same data.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.StaticResources;
using Java.Lang;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using TALRITEC;

namespace Pelvedor
{
    internal sealed class UserInformationActivity : BaseToolbarActivity
    {
        #region Constructors

        /// <summary>
        /// Builds the level-to-label map used by the level label, the change-level dialog and
        /// GetAuthorizationLevel. Keys are the enum values cast to int, so their numeric order
        /// decides how raw levels are rounded.
        /// </summary>
        public UserInformationActivity() : base(2130903077, 2131493001)
        {
            _authorizationLevels = new Dictionary<int, string>
            {
                { (int)Enums.AuthorizationLevel.Constructor, Strings.AuthorizationLevel_Constructor },
                { (int)Enums.AuthorizationLevel.Observer, Strings.AuthorizationLevel_Observer },
                { (int)Enums.AuthorizationLevel.Customer, Strings.AuthorizationLevel_Customer },
                { (int)Enums.AuthorizationLevel.GroupLeader, Strings.AuthorizationLevel_GroupLeader },
                { (int)Enums.AuthorizationLevel.Manager, Strings.AuthorizationLevel_Manager }
            };
        }

        /// <summary>
        /// Runtime constructor for an existing Java peer. It builds the same map as the default
        /// constructor, because the methods below read _authorizationLevels without checking for
        /// null.
        /// </summary>
        public UserInformationActivity(IntPtr reference, global::Android.Runtime.JniHandleOwnership transfer) : base(reference, transfer)
        {
            _authorizationLevels = new Dictionary<int, string>
            {
                { (int)Enums.AuthorizationLevel.Constructor, Strings.AuthorizationLevel_Constructor },
                { (int)Enums.AuthorizationLevel.Observer, Strings.AuthorizationLevel_Observer },
                { (int)Enums.AuthorizationLevel.Customer, Strings.AuthorizationLevel_Customer },
                { (int)Enums.AuthorizationLevel.GroupLeader, Strings.AuthorizationLevel_GroupLeader },
                { (int)Enums.AuthorizationLevel.Manager, Strings.AuthorizationLevel_Manager }
            };
        }

        #endregion

        #region Properties

        #region AndroidExtensions

        [InjectView(2131493030)]
        protected ScrollView ScrollView { get; set; }

        [InjectView(2131493004)]
        protected LinearLayout Content { get; set; }

        [InjectView(2131493031)]
        protected TextView name { get; set; }

        [InjectView(2131493032)]
        protected TextView email { get; set; }

        [InjectView(2131493036)]
        protected TextView level { get; set; }

        [InjectView(2131493033)]
        protected TextView value { get; set; }

        [InjectView(2131493037)]
        protected LinearLayout spinner { get; set; }

        [InjectView(2131493038)]
        protected DWButton btnHistory { get; set; }

        [InjectView(2131493039)]
        protected DWButton btnChangeLevel { get; set; }

        [InjectView(2131493040)]
        protected DWButton btnSendPushMessage { get; set; }

        /// <summary>
        /// Not injected: LoadApplicationDataAsync creates it in code and adds it to the spinner
        /// layout under the picker.
        /// </summary>
        protected DWButton btnConfirm { get; set; }

        #endregion

        /// <summary>
        /// These values are written by LoadDataSet on a thread pool thread and read by ApplyLimits
        /// inside a UI post.
        /// </summary>
        protected Guid ApplicationUserId { get; set; }

        protected string UserFullName { get; set; }

        protected string UserEmail { get; set; }

        protected int Value { get; set; }

        protected int AuthorizationLevel { get; set; }

        /// <summary>
        /// Upper bound for the value picker. Boss-level sessions get int.MaxValue. Otherwise the
        /// transfer-limit setting of the account widget is used, and any value of 0 or below
        /// becomes int.MaxValue, so a setting of 500 gives 500 and a setting of 0 gives no
        /// practical limit.
        /// </summary>
        protected int TransferLimit
        {
            get
            {
                if (AppCore.Instance.Session.AuthorizeAuthorizationLevel(Enums.AuthorizationLevel.Boss, true, Strings.LogPrefix))
                {
                    return int.MaxValue;
                }

                var limit = DataConvert.ToInt32(GetAccountType()[Strings.ApplicationSetting_TransferLimit]);

                if (limit <= 0)
                {
                    limit = int.MaxValue;
                }

                return limit;
            }
        }

        #endregion

        #region Methods

        #region AndroidActivity

        protected override void InitializeView()
        {
            base.InitializeView();

            // LoadApplicationDataAsync is async void and is not awaited, so InitializeView returns
            // before the data or permissions are loaded.
            LoadApplicationDataAsync();
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // Name, email and level use the title color at 24, 15 and 15 sp. The value label is
            // the only bold one and uses the body color at 18 sp.
            AndroidExtensions.ApplyFont(name, ApplicationItem.Theme, "");
            name.TextSize = 24f;
            name.SetTextColor(ApplicationItem.Theme.TitleColor);

            AndroidExtensions.ApplyFont(email, ApplicationItem.Theme, "");
            email.TextSize = 15f;
            email.SetTextColor(ApplicationItem.Theme.TitleColor);

            AndroidExtensions.ApplyFont(level, ApplicationItem.Theme, "");
            level.TextSize = 15f;
            level.SetTextColor(ApplicationItem.Theme.TitleColor);

            AndroidExtensions.ApplyFont(value, ApplicationItem.Theme, TypefaceStyle.Bold, "");
            value.TextSize = 18f;
            value.SetTextColor(ApplicationItem.Theme.BodyColor);
        }

        private async void LoadApplicationDataAsync()
        {
            // Android Color takes red, green, blue and alpha, so this is black at alpha 20 of 255,
            // about 8 percent opacity.
            var shadeColor = new Color(0, 0, 0, 20);

            _valuePicker = new ValuePicker(HostContext, ApplicationItem.Theme);
            _valuePicker.ValueChanged += UpdateValueLabel;
            // TransferLimit is read once here; a later change to the session's level does not
            // update the picker's maximum.
            _valuePicker.MaxValue = TransferLimit;

            btnConfirm = new DWButton(HostContext, ApplicationItem.Theme);
            btnConfirm.Text = Strings.UserInformationActivity_btnConfirm;
            btnConfirm.Clicked += btnConfirm_Click;
            btnConfirm.SetHeight(AndroidExtensions.DpToPx(38));
            AndroidExtensions.WithPadding(btnConfirm, 20, 5, 20, 5);
            // A gradient whose start and end colors are the same gives a flat, faintly shaded
            // background behind the picker.
            spinner.SetBackgroundDrawable(AndroidExtensions.CreateGradient(shadeColor, 2, 0f, new Color[]
            {
                shadeColor, shadeColor
            }));
            spinner.AddView(_valuePicker, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            spinner.AddView(btnConfirm, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, AndroidExtensions.DpToPx(38)));

            // Sets the picker label for the starting value, because the ValueChanged handler only
            // runs on later changes.
            UpdateValueLabel();
            // The load is not awaited, so the user data loads while the two authorization checks
            // below run.
            var loading = LoadDataSetAsync();

            // Both checks finish before any button is touched. Until the post below runs, the
            // three buttons stay as the layout defines them.
            var canChangeLevel = await AppCore.Instance.Session.AuthorizeAuthorizationLevelAsync(Enums.AuthorizationLevel.Manager, true, Strings.LogPrefix);
            var canSendPushMessage = await AppCore.Instance.Session.AuthorizeAuthorizationLevelAsync(Enums.AuthorizationLevel.Manager, true, Strings.LogPrefix);

            // All button changes run in one UI post, and each one goes through NotDestroyed with
            // the injected button and an action.
            UiDispatcher.Post(() =>
            {
                if (canChangeLevel)
                {
                    AndroidExtensions.NotDestroyed(btnChangeLevel, btn =>
                    {
                        btn.Text = Strings.UserInformationActivity_btnChangeLevel;
                        btn.Visibility = ViewStates.Visible;
                        // Removing the handler before adding it keeps one subscription even if
                        // this block runs again on the same button.
                        btn.Clicked -= btnChangeLevel_Click;
                        btn.Clicked += btnChangeLevel_Click;
                        btn.SetHeight(AndroidExtensions.DpToPx(38));
                        AndroidExtensions.WithPadding(btn, 20, 0, 20, 10);
                    });

                    AndroidExtensions.NotDestroyed(btnHistory, btn =>
                    {
                        btn.Text = Strings.UserInformationActivity_btnHistory;
                        btn.Visibility = ViewStates.Visible;
                        btn.Clicked -= btnHistory_Click;
                        btn.Clicked += btnHistory_Click;
                        btn.SetHeight(AndroidExtensions.DpToPx(38));
                        AndroidExtensions.WithPadding(btn, 20, 0, 20, 10);
                    });
                }
                else
                {
                    // Gone also removes the buttons from layout, so the remaining buttons close
                    // the gap.
                    AndroidExtensions.NotDestroyed(btnChangeLevel, b => b.Visibility = ViewStates.Gone);
                    AndroidExtensions.NotDestroyed(btnHistory, b => b.Visibility = ViewStates.Gone);
                }

                if (canSendPushMessage)
                {
                    AndroidExtensions.NotDestroyed(btnSendPushMessage, btn =>
                    {
                        btn.Text = Strings.UserInformationActivity_btnSendPushMessage;
                        btn.Visibility = ViewStates.Visible;
                        btn.Clicked -= btnSendPushMessage_Click;
                        btn.Clicked += btnSendPushMessage_Click;
                        btn.SetHeight(AndroidExtensions.DpToPx(38));
                        AndroidExtensions.WithPadding(btn, 20, 0, 20, 10);
                    });
                }
                else
                {
                    AndroidExtensions.NotDestroyed(btnSendPushMessage, b => b.Visibility = ViewStates.Gone);
                }
            });
        }

        private void UpdateValueLabel()
        {
            // The label text is a fixed string followed by a suffix for any value other than 1 and
            // a prefix for exactly 1. For example, 0 and 5 get the suffix and 1 gets the prefix.
            _valuePicker.Label = string.Concat(Strings.SKey("KEY_249668"), _valuePicker.Value != 1 ? Strings.CreditValue_Suffix : Strings.CreditValue_Prefix);
        }

        /// <summary>
        /// Rounds a raw level down to the nearest map key. Among keys not above the input, the
        /// smallest distance wins; if no key qualifies, FirstOrDefault returns 0. For example, with
        /// keys 10, 20 and 30 and an input of 25, the candidates 10 and 20 are 15 and 5 away, so
        /// the result is 20; an input of 5 gives 0.
        /// </summary>
        private int GetAuthorizationLevel(int authorizationLevel)
        {
            return _authorizationLevels.Keys
                .Where(key => key <= authorizationLevel)
                .OrderBy(key => System.Math.Abs(key - authorizationLevel))
                .FirstOrDefault();
        }

        private Task LoadDataSetAsync()
        {
            // LoadDataSet runs on a thread pool thread, which is why it hands UI updates to
            // ApplyLimits.
            return Task.Run(() => LoadDataSet());
        }

        /// <summary>
        /// Clamps only negative changes so the balance can't drop below zero. With a Value of 30
        /// and a difference of -50, the difference becomes -30. Positive changes are bounded only
        /// by the picker's MaxValue.
        /// </summary>
        protected Task<bool> ChangeUserValueAsync(int difference)
        {
            if (Value + difference < 0)
            {
                difference = -Value;
            }

            // The service is resolved on the calling thread, before the work moves to the thread
            // pool.
            var dataA = ServiceLocator.Current.Get<UserAccountService>();
            return Task.Run(() =>
            {
                var xte = dataA.UpdateAccount(ApplicationUserId, difference);

                // A null result or a missing result table is logged with the formatted amount and
                // the user's name, shows a generic error and returns false.
                if (xte == null || !xte.Tables.Contains(Strings.SKey("KEY_6B8F1F81D86210C13CC6147DDAF25FC8")))
                {
                    var logData = ServiceLocator.Current.Get<LogService>();
                    logData.Write(new LogEntry(string.Format(Strings.SKey("KEY_2CD19D34BB7C8FDB984CA94651E05351"), CreditFormatter.Format(difference, Strings.CreditValue_LogPrefix, Strings.CreditValue_Suffix), UserFullName), string.Format(Strings.SKey("KEY_27A7BC036DB8F4F8A9965C87C1F3F120"), ApplicationUserId, difference))
                    {
                        IsExpectingResult = true
                    });

                    ShowModalMessage(Strings.ErrorTitle, Strings.ModalMessage_UnkErrorMsg, null, null);

                    return false;
                }

                // The using block disposes the table once the status and message columns are read.
                using (var dataTable = xte.Tables[Strings.SKey("KEY_6B8F1F81D86210C13CC6147DDAF25FC8")])
                {
                    var update = DataConvert.ToInt32(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_48340498DB53117AD87A02DC65C31490") }));

                    // A status of 0 is success. ApplyLimits first repaints with the values cached
                    // before the change, and the reload then fetches fresh values and calls
                    // ApplyLimits again.
                    if (update == 0)
                    {
                        ApplyLimits();
                        // The reload is not awaited, so the task returns true before the new
                        // balance arrives.
                        var allown = LoadDataSetAsync();

                        return true;
                    }
                    else
                    {
                        // Any nonzero status shows the message text from another column of the
                        // same result table.
                        ShowModalMessage(Strings.ErrorTitle, DataConvert.ToSafeString(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_0C9C29ED02F2623997D16EC3B7465186") })), null, null);
                        return false;
                    }
                }
            });
        }

        /// <summary>
        /// Follows the same status-table pattern as ChangeUserValueAsync, but the level is sent as
        /// is, with no clamping.
        /// </summary>
        protected Task<bool> ChangeAuthorizationLevelAsync(Enums.AuthorizationLevel level)
        {
            return Task.Run(() =>
            {
                var xte = AppCore.Instance.Session.UpdateAuthorizationLevel(ApplicationUserId, (int)level);

                if (xte == null || !xte.Tables.Contains(Strings.SKey("KEY_6B8F1F81D86210C13CC6147DDAF25FC8")))
                {
                    ShowModalMessage(Strings.ErrorTitle, Strings.ModalMessage_UserLevelChangeErrorMsg, null, null);

                    return false;
                }

                using (var dataTable = xte.Tables[Strings.SKey("KEY_6B8F1F81D86210C13CC6147DDAF25FC8")])
                {
                    var update = DataConvert.ToInt32(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_48340498DB53117AD87A02DC65C31490") }));

                    if (update == 0)
                    {
                        // The indexer needs level to be a map key; the dialog path only passes
                        // keys taken from the map.
                        ShowModalMessage(Strings.informationTitle, string.Format(Strings.ModalMessage_UserLevelChangedMsg, UserFullName, _authorizationLevels[(int)level]), null, null);
                        ApplyLimits();
                        var allown = LoadDataSetAsync();

                        return true;
                    }
                    else
                    {
                        ShowModalMessage(Strings.ErrorTitle, DataConvert.ToSafeString(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_0C9C29ED02F2623997D16EC3B7465186") })), null, null);

                        return false;
                    }
                }
            });
        }

        /// <summary>
        /// Finds the first root item whose widget type is Account and falls back to this activity's
        /// own item. The result is cached for the activity's lifetime and is never reset.
        /// </summary>
        private WidgetItem GetAccountType()
        {
            if (accountType == null)
            {
                var item = AppCore.Instance.Session.RootItem.Items.FirstOrDefault(i => DataConvert.ToWidgetType(i.WidgetId) == Enums.WidgetType.Account);

                if (item != null)
                {
                    accountType = item;
                }
                else
                {
                    accountType = ApplicationItem;
                }
            }

            return accountType;
        }

        protected void SendPushMessage()
        {
            // Builds a child item that opens UserContactRoleActivity, stores the user id as a
            // string and the full name under two argument keys, and sets a flag argument to true
            // before navigating.
            var widget = ApplicationItem.CreateChildItem(Strings.UserInformationActivity_btnSendPushMessage, typeof(UserContactRoleActivity));
            widget[Strings.SKey("KEY_D5F836D0780C47FF3E29C1720F1D43E2")] = ApplicationUserId.ToString();
            widget[Strings.SKey("KEY_78E0E55F86A036D0B3E21B16855019A9")] = UserFullName;
            var widgetActivity = ItemArguments.Set(widget, Strings.SKey("KEY_47F7DE90F2FC5BBEE5C709703035F077"), true);

            OnNavigationActivity(widget, true);
        }

        protected void GetHistory()
        {
            // The history item is created once and reused, and only the user id argument is
            // rewritten on each call.
            if (widgetOrderHistory == null)
            {
                widgetOrderHistory = ApplicationItem.CreateChildItem(Strings.UserInformationActivity_btnHistory, typeof(OrderHistoryActivity));
                widgetOrderHistory.Widget = Strings.SKey("KEY_CE177CB5FA20651441591A9F89312E1F");
            }

            widgetOrderHistory.Arguments[Strings.SKey("KEY_95A0133E8EB497E1FBCF4862BDBC0014")] = ApplicationUserId;

            OnNavigationActivity(widgetOrderHistory, true);
        }

        /// <summary>
        /// Called from background tasks that may finish after the screen closes, so it returns
        /// without touching the views if the activity is destroyed or its root view is null or
        /// disposed.
        /// </summary>
        private void ApplyLimits()
        {
            UiDispatcher.Post(() =>
            {
                if (AndroidExtensions.IsDestroyed(this) || AndroidExtensions.IsNullOrDisposed(RootView))
                {
                    return;
                }

                value.Text = CreditFormatter.Format(Value, Strings.CreditValue_Prefix, Strings.CreditValue_Suffix);
                name.Text = UserFullName;
                email.Text = UserEmail;
                // The level label is read with ValueOrDefault here, while the other lookups use
                // the indexer.
                level.Text = DictionaryExtensions.ValueOrDefault(_authorizationLevels, AuthorizationLevel);
            });
        }

        private void LoadDataSet()
        {
            // The user id comes from the item arguments. If it is missing (Guid.Empty), the method
            // logs a warning and stops, leaving every label and property as it was.
            var uniqueIdentifier = ItemArguments.Get(ApplicationItem, Strings.SKey("KEY_B4E0D96F16A216BFF7A7A53404165E36"), Guid.Empty);

            if (uniqueIdentifier == Guid.Empty)
            {
                LogMessage.Warn(Strings.SKey("KEY_FD42E6C5D6A63CE9242F6C644FD4DC47"));

                return;
            }

            ApplicationUserId = uniqueIdentifier;

            // The account is queried by the current app's id together with the user id.
            var datam = ServiceLocator.Current.Get<UserAccountService>().GetUserAccountInfo(AppCore.MitaDex.CurrentApp.Id, uniqueIdentifier);

            if (datam != null && datam.Tables.Contains(Strings.SKey("KEY_6B8F1F81D86210C13CC6147DDAF25FC8")))
            {
                using (var dataTable = datam.Tables[Strings.SKey("KEY_6B8F1F81D86210C13CC6147DDAF25FC8")])
                {
                    // The raw level is rounded down with GetAuthorizationLevel, so the stored
                    // level is either a map key or 0.
                    AuthorizationLevel = GetAuthorizationLevel(DataConvert.ToInt32(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_280A11C2D35AF7166C3B361F8E02FE16") })));
                    UserFullName = DataConvert.ToSafeString(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_BC47661C95D67CC965439E1E44CFFDBF") }));
                    UserEmail = DataConvert.ToSafeString(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_46D5A3E11F87A4A9B25CD7AD0ED0A77E") }));
                    Value = DataConvert.ToInt32(DataConvert.GetValue(dataTable, new[] { Strings.SKey("KEY_EBC6842D1CADD4F70B8F8CC7856CBA61") }));
                }

                // The labels are repainted only after a successful read; otherwise an error dialog
                // is shown.
                ApplyLimits();
            }
            else
            {
                ShowModalMessage(Strings.ErrorTitle, Strings.ModalMessage_UserAccountInfoLoadErrorMsg, null, null);
            }
        }

        #endregion

        #region AndroidCallbacks

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            SendOutAsync();
        }

        private void btnSendPushMessage_Click(object sender, EventArgs e)
        {
            SendPushMessage();
        }

        private void btnHistory_Click(object sender, EventArgs e)
        {
            GetHistory();
        }

        private void btnChangeLevel_Click(object sender, EventArgs e)
        {
            // The dialog lists the map's values in enumeration order, and OnSelectAuthLevelAsync
            // maps the clicked index back through that same order.
            DialogHelper.ShowList(Activity, Strings.UserInformationActivity_btnChangeLevel, OnSelectAuthLevelAsync, _authorizationLevels.Values.ToArray());
        }

        private async void OnSelectAuthLevelAsync(object sender, DialogClickEventArgs e)
        {
            // Finds the first pair whose label equals the label at the clicked index. If two
            // levels shared a label, the first of them would be chosen.
            var item = _authorizationLevels.FirstOrDefault(o => string.Equals(o.Value, _authorizationLevels.Values.ElementAt(e.Which)));
            var selectedLevel = item.Key;
            // The label and the property change before the request is sent, and only a later
            // reload writes them again.
            level.Text = _authorizationLevels[selectedLevel];
            AuthorizationLevel = selectedLevel;
            ShowActivityIndicator(null);
            var done = await ChangeAuthorizationLevelAsync((Enums.AuthorizationLevel)AuthorizationLevel);

            HideActivityIndicator();
        }

        private async void SendOutAsync()
        {
            // A picked value of zero does nothing. Otherwise the picker stays disabled during the
            // request, so a second confirm can't start while one is running.
            if (_valuePicker.Value == 0)
            {
                return;
            }

            AndroidExtensions.SetEnabledState(_valuePicker, false, false);
            ShowActivityIndicator(null);

            var done = await ChangeUserValueAsync(_valuePicker.Value);

            HideActivityIndicator();
            AndroidExtensions.SetEnabledState(_valuePicker, true, false);
            // The picker resets to 0 whether or not the change succeeded, and the label is
            // refreshed to match.
            _valuePicker.Value = 0;
            UpdateValueLabel();
        }

        #endregion

        #endregion

        protected ValuePicker _valuePicker;

        private Dictionary<int, string> _authorizationLevels;

        #region Fields

        private WidgetItem widgetOrderHistory;

        private WidgetItem accountType;

        #endregion
    }
}
