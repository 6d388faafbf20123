/*
 * Shows a loyalty reward with the signed-in customer's name, email and points, and lets the
 * customer deduct points for it or open a redemption screen. The selected reward and the reward
 * list come from the fragment's state arguments, which the reward list screen fills before opening
 * this one. Server calls for campaigns, account info and deductions run on thread-pool threads and
 * pass UI updates back through UiHelper.RunOnMainThread. The reward card reuses the list cell
 * template, and its data is re-applied by LoadContent whenever the state or the fetched campaign
 * changes.
 */
namespace Pelvedor
{
	using global::A;

	using global::Android.Graphics;
	using global::Android.Graphics.Drawables;
	using global::Android.OS;
	using global::Android.Runtime;
	using global::Android.Support.V4.App;
	using global::Android.Views;
	using global::Android.Widget;

	using Pelvedor.DataModel;
	using Pelvedor.Resources;

	using ILE.MitaDex;
	using ILE.FPE;

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data;
	using System.Dynamic;
	using System.Linq;
	using System.Threading;

	[global::A.MSW(2131493001)]
	[global::A.DSW(2130903076)]
	internal sealed class RewardFragment : TemplateFragment, IHasListItems, IHasApplicationValue
	{
		#region Fields

		private TextView txtName;

		private TextView txtEmail;

		private TextView txtValue;

		private LinearLayout linLayoutContent;

		private DWButton deductButton;

		private DWButton redeemButton;

		private ScrollView scrlBind;

		private UserService userService;

		private UserRewards userRewards;

		private Common common;

		/// <summary>
		/// Holds the value most recently read from the "ListContent" argument; every read of
		/// ItemObject overwrites it, so it is not a cache that skips the lookup.
		/// </summary>
		private CMSListContent cmsListContentLazy;

		/// <summary>
		/// Built on first access to ItemList and kept afterwards, so a later UpdateState does not
		/// replace it.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> rewardList;

		private UiTemplate contentTemplate;

		/// <summary>
		/// Created on the first redemption and reused; only its arguments are rewritten on later
		/// redemptions.
		/// </summary>
		private StateArgs redemptionState;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RewardFragment"/> class.
		/// </summary>
		public RewardFragment()
		{
			// The user service, rewards and common fields are filled only here, not in the handle
			// constructor, and LoggedIn, ApplicationUser and every server call read them.
			this.InitVars();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RewardFragment"/> class.
		/// </summary>
		/// <param name="javaReference">
		/// The java Reference.
		/// </param>
		/// <param name="transfer">
		/// The transfer.
		/// </param>
		public RewardFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		#endregion

		#region Static and Constant Fields

		/// <summary>
		/// Prefixes the same card template the reward list uses for its cells, so the reward here
		/// renders like its list entry.
		/// </summary>
		private static readonly string ContentItemTemplate = string.Format(
			"template.{0}",
			RewardDataItemFragment.CardContentTemplate);

		#endregion


		#region Protected Properties


		[ZSW(2131493031)]
		protected TextView tvName
		{
			get
			{
				return this.txtName;
			}
			set
			{
				this.txtName = value;
			}
		}

		[ZSW(2131493032)]
		protected TextView tvEmail
		{
			get
			{
				return this.txtEmail;
			}
			set
			{
				this.txtEmail = value;
			}
		}

		[ZSW(2131493033)]
		protected TextView tvValue
		{
			get
			{
				return this.txtValue;
			}
			set
			{
				this.txtValue = value;
			}
		}


		[ZSW(2131493004)]
		protected LinearLayout linContent
		{
			get { return this.linLayoutContent; }
			set { this.linLayoutContent = value; }
		}


		[ZSW(2131493034)]
		protected DWButton btnDeduct
		{
			get
			{
				return this.deductButton;
			}
			set
			{
				this.deductButton = value;
			}
		}


		[ZSW(2131493035)]
		protected DWButton btnRedeem
		{
			get
			{
				return this.redeemButton;
			}
			set
			{
				this.redeemButton = value;
			}
		}


		[ZSW(2131493030)]
		protected ScrollView scrlContent
		{
			get { return scrlBind; }
			set { scrlBind = value; }
		}

		#endregion
		#region Overridden Methods

		/// <summary>
		/// The on create.
		/// </summary>
		/// <param name="savedInstanceState">
		/// The saved instance state.
		/// </param>
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Placeholder texts are shown first and replaced when GetAccountValue's background
			// call completes; the reward list and account fetches both return at once and finish
			// later.
			if (this.LoggedIn && this.ApplicationUserId != Guid.Empty)
			{
				this.SetDummyValues();
				this.GetRewardList();
				this.GetAccountValue();
			}
			this.GetLoyaltyTemplate();
			// Passing true forces loading even though the fragment is not yet visible at this
			// point in its lifecycle.
			this.LoadContent(true);
		}

		protected override void HandleEvents()
		{
			base.HandleEvents();

			this.btnRedeem.Text = GlobalCaches.Nouns[Nouns.Redeem];
			this.btnRedeem.ButtonClick += this.btnRedeem_Click;
			this.btnDeduct.Text = GlobalCaches.Nouns[Nouns.Deduct];
			this.btnDeduct.ButtonClick += this.btnDeduct_Click;

		}

		/// <summary>
		/// The load content.
		/// </summary>
		protected void LoadContent()
		{
			this.LoadContent(false);
		}

		/// <summary>
		/// The load content.
		/// </summary>
		/// <param name="screenChanged">
		/// The screen Changed.
		/// </param>
		protected void LoadContent(bool screenChanged = false)
		{
			// A call from the parameterless overload, the campaign callback or UpdateState is
			// dropped while the fragment is hidden.
			if (!this.IsVisible && !screenChanged)
			{
				return;
			}

			if (this.contentTemplate != null)
			{

				this.contentTemplate.SetValue(this.cmsListContent, false);
			}
			else
			{
				// When the template cannot be built yet (logged in with a user id but no content),
				// nothing is applied; once it exists the data is applied through the parameterless
				// overload, which again requires visibility.
				this.GetLoyaltyTemplate();

				if (this.contentTemplate != null)
				{
					this.LoadContent();
				}
			}

			if (this.btnDeduct == null)
			{
				return;
			}

			//Get the applications main thread, so we can update the user interface.
			UiHelper.RunOnMainThread(this.ShowToggleRedeemButton);
		}

		private void SetDummyValues()
		{
			this.tvName.Text = "JOHN DOE";
			this.tvName.Visibility = ViewStates.Visible;
			this.tvEmail.Text = "JOHN DOE";
			this.tvEmail.Visibility = ViewStates.Visible;
			// Pluralize gets a count of zero here, so the value line starts with the plural noun
			// form until real points arrive.
			this.tvValue.Text = TextFormatter.Pluralize(0, GlobalCaches.Nouns[Nouns.Point], GlobalCaches.Nouns[Nouns.Points]);
			this.tvValue.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// The get loyalty template.
		/// </summary>
		private void GetLoyaltyTemplate()
		{
			string json = null;
			// For a logged-in user who has a user id but no selected content, the method returns
			// before building the template, so contentTemplate stays null.
			if (this.LoggedIn)
			{
				if (this.ApplicationUserId != Guid.Empty)
				{
					if (this.cmsListContent == null)
					{
						return;
					}
				}
			}
			else
			{
				this.btnRedeem.Visibility = ViewStates.Visible;
			}

			// json is never assigned before this check, so the shared card template is used every
			// time the method gets this far.
			if (string.IsNullOrEmpty(json))
			{
				json = RewardFragment.ContentItemTemplate;
			}

			if (!string.IsNullOrEmpty(json))
			{
				this.contentTemplate = TemplateManager.FindTemplate(UiTemplate.Parse(json), this.InvokeTag, this.linContent, ApplicationItem.ApplicationValue, this);

				DWImageView pictureImageView = this.contentTemplate.FindElement<DWImageView>("backgroundImageView");
				if (pictureImageView != null)
				{
					pictureImageView.SetDrawable(ImageCache.DrawableForContent(ApplicationItem.ApplicationValue, 2130837687, pictureImageView.InvokeTag));
				}

				DWImageView qrImageView = this.contentTemplate.FindElement<DWImageView>("qrCodeImageView");
				if (qrImageView != null)
				{
					// The QR image uses a tinted drawable here, while the list cell sets the same
					// resource untinted.
					qrImageView.SetDrawable(FDCache.ImageTintedDrawable(2130837686));
				}
			}

			if (this.LoggedIn)
			{
				if (this.cmsListContent != null && this.ApplicationUserId != Guid.Empty)
				{
					this.btnDeduct.Visibility = ViewStates.Visible;
				}
				else
				{
					this.btnDeduct.Visibility = ViewStates.Gone;
				}
			}
		}

		private void btnDeduct_Click(object sender, EventArgs e)
		{
			this.RunDeduct();
		}

		private void btnRedeem_Click(object sender, EventArgs e)
		{
			this.RunRedeem();
		}

		/// <summary>
		/// Themes this instance.
		/// </summary>
		public override void ApplyTheme()
		{
			base.ApplyTheme();
			AndroidExtensions.SetTextAppereance(this.tvName, this.ApplicationItem.ApplicationValue,  "");
			this.tvName.TextSize = 24;
			this.tvName.SetTextColor(this.ApplicationItem.ApplicationValue.TitleColor);

			AndroidExtensions.SetTextAppereance(this.tvEmail, this.ApplicationItem.ApplicationValue,  "");
			this.tvEmail.TextSize = 15;
			this.tvEmail.SetTextColor(this.ApplicationItem.ApplicationValue.TitleColor);

			AndroidExtensions.SetTextAppereance(this.tvValue,  this.ApplicationItem.ApplicationValue, global::Android.Graphics.TypefaceStyle.Bold, "");

			this.tvValue.TextSize = 18;
			this.tvValue.SetTextColor(this.ApplicationItem.ApplicationValue.BodyColor);

		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the user.
		/// </summary>
		protected ApplicationUser ApplicationUser
		{
			get
			{
				return this.userService.UserInstance.ApplicationUserInstance;
			}
		}

		/// <summary>
		/// Gets the user id.
		/// </summary>
		protected Guid ApplicationUserId
		{
			get
			{
				return this.ApplicationItem.ExtraValue<Guid>("ApplicationUserId", Guid.Empty);
			}
		}

		#endregion

		#region IHasApplicationValue Members

		/// <summary>
		/// The new state for fragment.
		/// </summary>
		/// <param name="cmsListContent">
		/// The cms list content.
		/// </param>
		/// <returns>
		/// The state.
		/// </returns>
		public StateArgs NewStateForFragment(object cmsListContent)
		{
			StateArgs state = this.ApplicationItem.Copy();
			state.Arguments["ListContent"] = cmsListContent;
			return state;
		}

		#endregion

		#region IHasListItems Members

		System.Collections.IList IHasListItems.ItemList
		{
			get
			{
				if (this.rewardList == null)
				{
					// Wraps the "RewardList" argument, which the list screen sets to its whole
					// data list; without it, an empty read-only list is used.
					this.rewardList = new ReadOnlyCollection<CMSListContent>(this.ApplicationItem.ExtraValue<List<CMSListContent>>("RewardList", new List<CMSListContent>()));
				}
				return this.rewardList;
			}
		}

		/// <summary>
		/// Gets or sets the cms list content.
		/// </summary>
		private CMSListContent cmsListContent
		{
			get
			{
				// Goes through ItemObject, so each read looks up the "ListContent" state argument
				// afresh, and the setter writes back to that same argument.
				return ((IHasListItems)this).ItemObject as CMSListContent;
			}
			set
			{
				this.ApplicationItem.Arguments["ListContent"] = value;
			}
		}

		/// <summary>
		/// Gets the lazy item object.
		/// </summary>
		object IHasListItems.ItemObject
		{
			get
			{
				this.cmsListContentLazy = this.ApplicationItem.ExtraValue<CMSListContent>("ListContent", default(CMSListContent));
				return this.cmsListContentLazy;
			}
		}

		/// <summary>
		/// The update state.
		/// </summary>
		/// <param name="state">
		/// The state.
		/// </param>
		public void UpdateState(StateArgs state)
		{
			this.ApplicationItem = state;
			this.LoadContent();
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Gets a value indicating whether logged in.
		/// </summary>
		protected bool LoggedIn
		{
			get
			{
				// The rewards record's "AuthorizationLevel" defaults to 1 when missing; the user
				// counts as logged in when either that value or the user's own level reaches
				// PupilTransport.
				var authorizationLevel = DataHelper.ToInt(this.userRewards.First("AuthorizationLevel", 1));
				return this.ApplicationUser.AuthorizationLevel >= (int)UserRights.AuthorizationLevel.PupilTransport || authorizationLevel >= (int)UserRights.AuthorizationLevel.PupilTransport;
			}
		}


		internal string CustomerFullName { get; set; }
		internal string CustomerEmail { get; set; }
		internal int CustomerAccountValue { get; set; }

		/// <summary>
		/// The content.
		/// </summary>
		/// <value>
		/// The content.
		/// </value>
		internal string Content
		{
			get
			{
				// Returns empty for a missing user, user id or content, and also whenever LoggedIn
				// is true.
				if (this.ApplicationUser == null || this.ApplicationUser.Id == Guid.Empty || this.cmsListContent == null || this.LoggedIn)
				{
					return string.Empty;
				}

				// Yields "1" followed by the two Guids in their default 36-character form, 73
				// characters in all, the same layout RedemptionFragment encodes into its QR code.
				return string.Format("1{0}{1}", this.ApplicationUser.Id, this.cmsListContent.Id);
			}
		}

		#endregion

		#region Methods

		private void InitVars()
		{
			this.userService = PelvedorApplication.UserManager.Custom<UserService>();
			this.userRewards = PelvedorApplication.UserManager.Custom<UserRewards>(this.userService.UserInstance.Id);
			this.common = PelvedorApplication.UserManager.Custom<Common>();
		}

		/// <summary>
		/// The get reward list.
		/// </summary>
		private void GetRewardList()
		{
			// The campaigns are only requested when a user id was passed in the state.
			Guid appValue = this.ApplicationItem.ExtraValue<Guid>("ApplicationUserId", Guid.Empty);

			// Both the user id and the content list id are required before the campaigns request
			// is sent; a missing one is logged and nothing is fetched.
			if (appValue == Guid.Empty)
			{
				LogHandler.LogError("User ID was not populated");
				return;
			}

			if (!this.ApplicationItem.ContentListId.HasValue)
			{
				LogHandler.LogError("ContentList was not populated");
				return;
			}

			ThreadPool.QueueUserWorkItem(
				_ =>
				{
					var resultSet = this.common.GetCampaigns(this.ApplicationItem.ContentListId.Value, 0);

					if (resultSet == null)
					{
						return;
					}

					if (!resultSet.Tables.Contains("record"))
					{
						return;
					}

					using (DataTable changeTable = resultSet.Tables["record"])
					{
						// The campaign matching the current selection is kept, and null is stored
						// when none matches.
						List<CMSListContent> campaigns = changeTable.AsList<CMSListContent>("record");
						if (campaigns != null)
						{
							CMSListContent selected = this.cmsListContent;
							// The current selection is replaced by the fetched campaign with the
							// same Id; if nothing was selected or no Id matches, the selection
							// becomes null and the deduct button is hidden on the next load.
							this.cmsListContent = campaigns.FirstOrDefault(r => selected != null && r.Id == selected.Id);
							// The selection is written on the worker thread, but the template
							// update has to run on the main thread.
							UiHelper.RunOnMainThread(() => this.LoadContent());
						}
					}
				});
		}

		private void RunDeduct()
		{
			if (!this.ApplicationItem.ContentListId.HasValue)
			{
				LogHandler.LogError("ContentList was not populated");
				return;
			}

			// RedeemPoints reads ContentListId.Value and relies on the HasValue check above; it
			// also dereferences the current content, which must be set.
			ThreadPool.QueueUserWorkItem(this.RedeemPoints);
		}

		private void GetAccountValue()
		{
			ThreadPool.QueueUserWorkItem(this.GetUserRewards);
		}

		private void RunRedeem()
		{
			// Anything below Authorized first gets a confirmation whose second button starts
			// login; OnLoginChoice resumes the redemption after a successful login.
			if (!this.ApplicationUser.IsUserLoggedIn(UserRights.AuthorizationLevel.Authorized))
			{
				PelvedorApplication.UserManager.Custom<AlertManager>().Confirm(GlobalCaches.Nouns[Nouns.LoginRequired],
					GlobalCaches.Nouns[Nouns.LoginRequiredExtended], new[] {GlobalCaches.Nouns[Nouns.NotNow], GlobalCaches.Nouns[Nouns.Login]},
					this.OnLoginChoice, false);
				return;
			}

			this.UpdateRedemptionFragment();
		}

		/// <summary>
		/// The update redeem fragment.
		/// </summary>
		private void UpdateRedemptionFragment()
		{

			if (this.redemptionState == null)
			{
				redemptionState = ApplicationItem.NewStateForFragment(this.cmsListContent.Name,
					typeof(RedemptionFragment));
			}

			// RedemptionFragment reads these two arguments as Guids: the user id, and the
			// content's Id rather than the content object, and shows no QR code when either is
			// empty.
			this.redemptionState.Arguments["ApplicationUserId"] = this.ApplicationUser.Id;
			this.redemptionState.Arguments["ListContent"] = this.cmsListContent.Id;

			this.UpdateFragment(this.redemptionState, true);
		}

		/// <summary>
		/// The set not valid.
		/// </summary>
		/// <param name="title">
		/// The title.
		/// </param>
		/// <param name="message">
		/// The message.
		/// </param>
		private void SetNotValid(string title, string message)
		{
			// Notifications may come from worker threads, so they are posted to the main thread.
			Action action = () => NotifyPelvedorApplication.Notify(title, message);

			UiHelper.RunOnMainThread(action);
		}

		private void UpdateCustomerDetails()
		{
			UiHelper.RunOnMainThread(this.ShowCustomerDetails);
		}

		private void ShowToggleRedeemButton()
		{
			// The deduct button is visible only when the state carries a user id and a reward is
			// selected.
			this.btnDeduct.Visibility = this.ApplicationUserId != Guid.Empty && this.cmsListContent != null ? ViewStates.Visible : ViewStates.Gone;
		}

		private void RedeemPoints(object _)
		{
			DataSet redeemResult = this.common.RedeemCampaign(this.ApplicationItem.ContentListId.Value, this.cmsListContent.Id, this.ApplicationUserId);

			if (redeemResult == null || !redeemResult.Tables.Contains("record"))
			{
				this.SetNotValid(GlobalCaches.Nouns[Nouns.ErrorTitle], GlobalCaches.Nouns[Nouns.RedeemFailed]);
				return;
			}

			using (DataTable response = redeemResult.Tables["record"])
			{
				// A nonzero "status" counts as failure; the record's "Message" value is used as a
				// key into the noun cache for the text shown.
				if (DataHelper.ToInt(DataHelper.FirstValue(response, "status")) != 0)
				{
					this.SetNotValid(GlobalCaches.Nouns[Nouns.ErrorTitle], GlobalCaches.Nouns[DataHelper.ToText(DataHelper.FirstValue(response, "Message"))]);
					return;
				}

				// After a successful deduction the content list is reloaded, which refreshes point
				// totals and reward data shown elsewhere.
				UiHelper.ReloadContentList(this.ApplicationItem.ContentListId.Value, true, false);
			}
		}

		private void GetUserRewards(object _)
		{
			DataSet accountInfoResult = this.common.GetUserAccountInfo(ApplicationInfo.Id, this.ApplicationUserId);

			// The record table must exist before its status is read; when it is missing the
			// customer fields are reset and the account value is set to -1.
			if (accountInfoResult.Tables.Contains("record"))
			{
				using (var response = accountInfoResult.Tables["record"])
				{
					if (DataHelper.ToInt(DataHelper.FirstValue(response, "status")) == 0)
					{

						this.CustomerFullName = DataHelper.ToText(DataHelper.FirstValue(response, "FullName"));
						this.CustomerEmail = DataHelper.ToText(DataHelper.FirstValue(response, "Email"));
						this.CustomerAccountValue = DataHelper.ToInt(DataHelper.FirstValue(response, "RewardPoints"));

						// Only this success path calls ShowCustomerDetails; the failure paths
						// leave the labels showing their earlier values.
						this.UpdateCustomerDetails();
						return;
					}

					this.SetNotValid(GlobalCaches.Nouns[Nouns.ErrorTitle], GlobalCaches.Nouns[DataHelper.ToText(DataHelper.FirstValue(response, "Message"))]);
				}
			}
			else
			{
				this.SetNotValid(GlobalCaches.Nouns[Nouns.ErrorTitle], GlobalCaches.Nouns["There is a problem setting up the reward. Please contact an administrator"]);
				this.CustomerFullName = String.Empty;
				this.CustomerEmail = String.Empty;
				this.CustomerAccountValue = -1;

			}
		}

		private async void OnLoginChoice(int choice)
		{
			// Choice 1 is the second label in the confirmation, Login; index 0, "Not now", does
			// nothing.
			if (choice == 1)
			{
				if (await LoginFlow.RequireLogin(UserRights.AuthorizationLevel.Authorized, true, "LoyaltyCardModal"))
				{
					this.UpdateRedemptionFragment();
				}
			}
		}

		private void ShowCustomerDetails()
		{
			this.tvEmail.Text = this.CustomerEmail;
			this.tvName.Text = this.CustomerFullName;

			this.tvValue.Text = TextFormatter.Pluralize(this.CustomerAccountValue, GlobalCaches.Nouns[Nouns.Point], GlobalCaches.Nouns[Nouns.Points]);
			// A zero or negative balance, including the -1 left by a missing record, disables
			// deduction, though nothing here enables it again after a later positive value.
			if (this.CustomerAccountValue <= 0 && this.btnDeduct != null)
			{
				this.btnDeduct.Enabled = false;
			}
		}

		#endregion
	}
}
