/*
 * Shows one application user's name, email, authorization level and account value, and lets the
 * screen change that level or adjust the value. LoadAccount reads the user id from
 * ApplicationItem, fetches the account through the resolved VQF service, fills the backing
 * properties and calls RefreshViews, which passes UpdateViews to OE.C to copy them into the text
 * views. The level button opens a choice list built from levelNames, and the chosen key is sent by
 * UpdateAuthorizationLevelAsync. The amount confirm sends amountPicker's value by
 * UpdateAccountAsync. Both updates run on Task.Run and, on a zero status, refresh the views and
 * start a fresh LoadAccountAsync.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Pelvedor;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using System.Threading.Tasks;
using System.Data;

namespace A
{
	[Activity(Theme = "@style/FullNoAnim"
		, WindowSoftInputMode = Android.Views.SoftInput.AdjustNothing
		)]
	internal sealed partial class AssignLevelActivity : PS
	{
		protected CJF amountPicker;
		/// <summary>
		/// Maps each selectable level number to its display text; the keys 1, 10, 20, 25 and 30 are
		/// the only levels the screen can show or send.
		/// </summary>
		private Dictionary<int, string> levelNames;
		private JAF detailItem;
		[FEF(2131427462)]
		protected ScrollView ScrollView
		{
			get { return scrollView; }
			set
			{
				scrollView = value;
			}
		}
		private ScrollView scrollView;
		[FEF(2131427437)]
		protected LinearLayout Content
		{
			get { return content; }
			set
			{
				content = value;
			}
		}
		private LinearLayout content;
		[FEF(2131427463)]
		protected TextView name
		{
			get { return nameView; }
			set
			{
				nameView = value;
			}
		}
		private TextView nameView;
		[FEF(2131427464)]
		protected TextView email
		{
			get { return emailView; }
			set
			{
				emailView = value;
			}
		}
		private TextView emailView;
		[FEF(2131427468)]
		protected TextView level
		{
			get { return levelView; }
			set
			{
				levelView = value;
			}
		}
		private TextView levelView;
		[FEF(2131427465)]
		protected TextView value
		{
			get { return valueView; }
			set
			{
				valueView = value;
			}
		}
		private TextView valueView;
		[FEF(2131427469)]
		protected LinearLayout spinner
		{
			get { return spinnerLayout; }
			set
			{
				spinnerLayout = value;
			}
		}
		private LinearLayout spinnerLayout;
		[FEF(2131427470)]
		protected DWButton btnChangeLevel
		{
			get { return changeLevelButton; }
			set
			{
				changeLevelButton = value;
			}
		}
		private DWButton changeLevelButton;
		[FEF(2131427471)]
		protected DWButton btnSendPushMessage
		{
			get { return sendPushMessageButton; }
			set
			{
				sendPushMessageButton = value;
			}
		}
		private DWButton sendPushMessageButton;
		protected DWButton btnConfirm
		{
			get { return confirmButton; }
			set
			{
				confirmButton = value;
			}
		}
		private DWButton confirmButton;
		public AssignLevelActivity()
			: base(2130903075, 2131427434)
		{
			// Both constructors fill levelNames with the same five entries, because an instance
			// made through the Java-handle constructor does not run this one; keep the two lists
			// in step.
			levelNames = new Dictionary<int, string>
			{
				{ 1, BEL.D[IPC.D(178417)] },
				{ 10, BEL.D[IPC.D(173875)] },
				{ 20, BEL.D[IPC.D(178438)] },
				{ 25, BEL.D[IPC.D(178455)] },
				{ 30, BEL.D[IPC.D(178470)] },
			};
		}
		public AssignLevelActivity(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			levelNames = new Dictionary<int, string>
			{
				{ 1, BEL.D[IPC.D(178417)] },
				{ 10, BEL.D[IPC.D(173875)] },
				{ 20, BEL.D[IPC.D(178438)] },
				{ 25, BEL.D[IPC.D(178455)] },
				{ 30, BEL.D[IPC.D(178470)] },
			};
		}
		protected override void UF()
		{
			base.UF();
			RS();
		}
		private void OnComposeMessageClick(object sender, EventArgs e)
		{
			OpenComposeMessage();
		}
		private void UpdateAmountText()
		{
			// Picks one of two texts by whether the picker's D is exactly 1, and prefixes a fixed
			// IPC string.
			amountPicker.D = string.Concat(IPC.D(177983), (amountPicker.D == 1) ? BEL.D[IPC.D(176437)] : BEL.D[IPC.D(173390)]);
		}
		private void OnChangeLevelClick(object sender, EventArgs e)
		{
			// Offers the values of levelNames in enumeration order; OnLevelSelected maps the
			// chosen index back through the same Values sequence.
			GM.D(base.Activity, BEL.D[IPC.D(177992)], OnLevelSelected, levelNames.Values.ToArray());
		}
		private async void OnLevelSelected(object sender, DialogClickEventArgs e)
		{
			// The chosen index is turned back into a key by matching display text, so two levels
			// with equal text would both resolve to the first. If nothing matched, the key would
			// be 0, which is not in levelNames, and the next lookup would throw.
			KeyValuePair<int, string> selected = levelNames.FirstOrDefault(entry => System.String.Equals(entry.Value, levelNames.Values.ElementAt(e.Which)));
			int selectedLevel = selected.Key;
			level.Text = levelNames[selectedLevel];
			// The label and AuthorizationLevel change before the server answers, so a failed
			// update leaves them showing the new level until the next LoadAccount.
			AuthorizationLevel = selectedLevel;
			ShowActivityIndicator();
			bool updated = await UpdateAuthorizationLevelAsync((CG.AuthorizationLevel)AuthorizationLevel);
			HideActivityIndicator();
		}
		private async void OnConfirmAmountClick(object sender, EventArgs e)
		{
			// A zero amount makes no request.
			if (amountPicker.D == 0) return;
			// The picker is switched off while the request runs and switched back on afterwards,
			// then reset to 0 whether or not the update succeeded.
			AndroidExtensions.D((View)amountPicker, false, false);
			ShowActivityIndicator();
			bool updated = await UpdateAccountAsync(amountPicker.D);
			HideActivityIndicator();
			AndroidExtensions.D((View)amountPicker, true, false);
			amountPicker.D = 0;
			UpdateAmountText();
		}
		private void RefreshViews()
		{
			// Called from the Task.Run delegates of both update methods as well as from
			// LoadAccount; the view writes themselves happen in UpdateViews, which is passed to
			// OE.C.
			OE.C(UpdateViews);
		}
		public override void ApplyTheme()
		{
			base.ApplyTheme();
			name.D(ApplicationItem.Style);
			name.TextSize = 24;
			name.SetTextColor(ApplicationItem.Style.TitleColor);
			email.D(ApplicationItem.Style);
			email.TextSize = 15;
			email.SetTextColor(ApplicationItem.Style.TitleColor);
			level.D(ApplicationItem.Style);
			level.TextSize = 15;
			level.SetTextColor(ApplicationItem.Style.TitleColor);
			value.D(ApplicationItem.Style, Android.Graphics.TypefaceStyle.Bold);
			value.TextSize = 18;
			value.SetTextColor(ApplicationItem.Style.BodyColor);
		}
		private int GetNearestLevel(int userLevel)
		{
			// Keeps keys not above userLevel and takes the closest, which is the largest such key:
			// 22 gives 20, 30 gives 30, 40 gives 30. Below 1 no key qualifies and FirstOrDefault
			// yields 0.
			return levelNames.Keys.Where(key => key <= userLevel).OrderBy(key => System.Math.Abs(key - userLevel)).FirstOrDefault();
		}
		protected Guid ApplicationUserId
		{
			get { return applicationUserId; }
			set
			{
				applicationUserId = value;
			}
		}
		private Guid applicationUserId;
		protected string UserFullName
		{
			get { return userFullName; }
			set
			{
				userFullName = value;
			}
		}
		private string userFullName;
		protected string UserEmail
		{
			get { return userEmail; }
			set
			{
				userEmail = value;
			}
		}
		private string userEmail;
		protected int Value
		{
			get { return accountValue; }
			set
			{
				accountValue = value;
			}
		}
		private int accountValue;
		protected int AuthorizationLevel
		{
			get { return authorizationLevel; }
			set
			{
				authorizationLevel = value;
			}
		}
		private int authorizationLevel;
		private Task LoadAccountAsync()
		{
			return Task.Run(LoadAccount);
		}
		protected Task<bool> UpdateAccountAsync(int amount)
		{
			// Clamps a negative amount so the balance cannot drop below zero: with Value 5 and
			// amount -8, change is -5; with amount 3, change stays 3. Value is read here, before
			// the task starts.
			int change = (Value + amount >= 0) ? amount : -Value;
			VQF service = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQF>();
			return Task.Run(delegate
			{
				DataSet result = service.UpdateAccount(ApplicationUserId, change);
				// A null result, or one without the expected table, counts as failure. A message
				// carrying the user id and change is sent through the resolved JWL with
				// IsExpectingResult set, an error is shown and false is returned.
				if (result == null || !result.Tables.Contains(IPC.D(176858)))
				{
					JWL mailer = Pelvedor.IoC.ServiceLocator.Default.Resolve<JWL>();
					string subject = string.Format(IPC.D(583608), TEL.D(change, BEL.D[IPC.D(583673)], BEL.D[IPC.D(173390)]), UserFullName);
					string MessageBody =
					string.Format(IPC.D(583684), ApplicationUserId, change);
					UWL message = new UWL(subject, MessageBody) { IsExpectingResult = true };
					mailer.C(message);
					SL(BEL.D[IPC.D(176871)], BEL.D[IPC.D(301110)], null, null);
					return false;
				}
				using (DataTable table = result.Tables[IPC.D(176858)])
				{
					// A status of 0 in the table means success. LoadAccountAsync is started
					// without being awaited, so the task returns true before the reload finishes.
					if (ALL.jvp(ALL.D(table, IPC.D(177039))) == 0)
					{
						RefreshViews();
						LoadAccountAsync();
						return true;
					}
					// Any other status shows the message text read from the same table and falls
					// through to false.
					SL(BEL.D[IPC.D(176871)], ALL.jvq(ALL.D(table, IPC.D(163728))), null, null);
				}
				return false;
			});
		}
		protected Task<bool> UpdateAuthorizationLevelAsync(CG.AuthorizationLevel newLevel)
		{
			return Task.Run(delegate
			{
				// Same result handling as UpdateAccountAsync, without the outgoing message on a
				// missing table; success also shows a text built from the user's name and the new
				// level's display text.
				DataSet result = AVL.TVL.D.UpdateAuthorizationLevel(ApplicationUserId, (int)newLevel);
				if (result == null || !result.Tables.Contains(IPC.D(176858)))
				{
					SL(BEL.D[IPC.D(176871)], BEL.D[IPC.D(301672)], null, null);
					return false;
				}
				using (DataTable table = result.Tables[IPC.D(176858)])
				{
					if (ALL.jvp(ALL.D(table, IPC.D(177039))) == 0)
					{
						// levelNames is indexed by the requested level, so newLevel must be one of
						// its keys or this throws inside the task.
						SL(BEL.D[""], string.Format(BEL.D[IPC.D(301943)], UserFullName, levelNames[(int)newLevel]), null, null);
						RefreshViews();
						LoadAccountAsync();
						return true;
					}
					SL(BEL.D[IPC.D(176871)], ALL.jvq(ALL.D(table, IPC.D(163728))), null, null);
				}
				return false;
			});
		}
		protected void OpenComposeMessage()
		{
			// Builds a new item typed to BMF carrying the user id as text and the full name, then
			// hands it to KL.
			JAF item = ApplicationItem.G(BEL.D[IPC.D(178045)], typeof(BMF));
			item[IPC.D(178080)] = ApplicationUserId.ToString();
			item[IPC.D(178093)] = UserFullName;
			JAF detail = XEL.D(item, IPC.D(178110), true);
			KL(item, true);
		}
		protected void ClearState()
		{
		}
		private void UpdateViews()
		{
			// Returns without touching the views when either AndroidExtensions check on the
			// activity or on its content view reports true.
			if (AndroidExtensions.D(this) || AndroidExtensions.jkm(base.ContentView))
				return;
			value.Text = TEL.D(Value, BEL.D[IPC.D(176437)], BEL.D[IPC.D(173390)]);
			name.Text = UserFullName;
			email.Text = UserEmail;
			level.Text = ICF.D(levelNames, AuthorizationLevel);
		}
		private void LoadAccount()
		{
			// Guid.Empty, the default when the item holds no id, stops the load after logging
			// through IIL.C; ApplicationUserId keeps its previous value.
			Guid userId = XEL.D<Guid>(ApplicationItem, IPC.D(173502), Guid.Empty);
			if (userId == Guid.Empty)
			{
				IIL.C(IPC.D(178147));
				return;
			}
			ApplicationUserId = userId;
			VQF service = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQF>();
			DataSet result = service.GetUserAccountInfo(AVL.MitaDex.D.Id, userId);
			if (result != null && result.Tables.Contains(IPC.D(176858)))
			{
				using (DataTable table = result.Tables[IPC.D(176858)])
				{
					// The stored level is snapped to a defined key by GetNearestLevel, so a raw
					// value such as 22 is kept as 20.
					AuthorizationLevel = GetNearestLevel(ALL.jvp(ALL.D(table, IPC.D(178226))));
					UserFullName = ALL.jvq(ALL.D(table, IPC.D(156182)));
					UserEmail = ALL.jvq(ALL.D(table, IPC.D(125740)));
					Value = ALL.jvp(ALL.D(table, IPC.D(86948)));
				}
				RefreshViews();
				return;
			}
			// When no account table comes back, only an error is shown; the properties keep their
			// previous values and the views are not refreshed.
			SL(BEL.D[IPC.D(176871)], BEL.D[IPC.D(178263)], null, null);
		}
	}
}
