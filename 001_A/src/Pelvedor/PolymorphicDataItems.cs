namespace Pelvedor
{
	using global::A;

	using global::Android.Widget;

	using Pelvedor.DataModel;

	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Dynamic;

	#region Templates

	[PW("InternalRewards")]
	internal sealed class RewardDataItemFragment : ListTemplateFragment<CMSListContent, LinearLayout, DataItem<CMSListContent>>
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RewardDataItemFragment"/> class.
		/// </summary>
		public RewardDataItemFragment()
			: base(2130903118, 2131493001, 2130903093, 2130903069, 2131492999)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RewardDataItemFragment"/> class.
		/// </summary>
		/// <param name="javaReference">
		/// The java reference.
		/// </param>
		/// <param name="transfer">
		/// The transfer.
		/// </param>
		public RewardDataItemFragment(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		#endregion

		internal static readonly string CardContentTemplate = Pelvedor.Resources.TemplateResources.LoyaltyCardRewardListItem;

		#region Public Methods and Operators

		/// <summary>
		/// The on resume.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			this.RefreshList();
		}

		#endregion

		#region Methods

		protected override void SetupView()
		{
			base.SetupView();
			// Started without awaiting; the returned task is discarded.
			this.TaskWithCancelationToken<List<CMSListContent>>(list => list, false).ConfigureAwait(false);
		}

		/// <summary>
		/// The handle events.
		/// </summary>
		protected override void HandleEvents()
		{
			base.HandleEvents();
			// Set before list setup, because PopulateItem expects items of type DataFlip.
			this.ListItemFragmentType = typeof(DataFlip);
			this.CellLayout = 2130903170;
		}

		/// <summary>
		/// The populate item.
		/// </summary>
		/// <param name="dataObject">
		/// The data object.
		/// </param>
		protected override void PopulateItem(DataItem<CMSListContent> dataObject)
		{
			DataFlip flip = dataObject as DataFlip;
			if (flip != null)
			{

				flip.Template(CardContentTemplate);
				DWImageView imageView = flip.UiData.FindElement<DWImageView>("backgroundImageView");
				if (!AndroidExtensions.IsNull(imageView))
				{
					imageView.SetDrawable(ImageCache.DrawableForContent(this.ApplicationItem.ApplicationValue, 2130837687, imageView.InvokeTag));
				}

				DWImageView qrImage = flip.UiData.FindElement<DWImageView>("qrCodeImageView");
				if (!AndroidExtensions.IsNull(qrImage))
				{
					qrImage.SetImageResource(2130837686);
				}
			}

			base.PopulateItem(dataObject);
		}

		/// <summary>
		/// The refresh view.
		/// </summary>
		/// <param name="position">
		/// The position.
		/// </param>
		/// <param name="uiData">
		/// The ui data.
		/// </param>
		/// <param name="dataItem">
		/// The data.
		/// </param>
		protected override void RefreshView(int position, DataItem<CMSListContent> uiData, CMSListContent dataItem)
		{
			base.RefreshView(position, uiData, dataItem);
			uiData.UpdateContent();
		}

		/// <summary>
		/// The on data item clicked internal.
		/// </summary>
		/// <param name="dataObject">
		/// The data object.
		/// </param>
		protected override void OnDataItemClickedInternal(DataItem<CMSListContent> dataObject)
		{
			base.OnDataItemClickedInternal(dataObject);
			this.RewardClick(dataObject.DataObject);
		}

		/// <summary>
		/// Sets the header, the filter and the sorting of the list.
		/// </summary>
		protected override void ConfigureList()
		{
			base.ConfigureList();
			this.Header = GlobalCaches.Nouns[Nouns.Latest];
			this.FilterExpression = DateValid;
			// Ascending by SortOrder, where missing or non-numeric values convert through
			// DataHelper.ToInt.
			this.AddSorting(new SortDescription<CMSListContent>(SortDirection.Ascending, item => DataHelper.ToInt(item.GetValue("SortOrder"))));
		}

		/// <summary>
		/// Opens the reward for the specified data object.
		/// </summary>
		/// <param name="dataObject">The data object.</param>
		private void RewardClick(CMSListContent dataObject)
		{
			var subCategories = this.ApplicationItem.Children;
			// Client-only children are removed from the live Children list of this state, not from
			// a copy.
			subCategories.RemoveAll(model => model.IsClientOnly);
			var state = this.ApplicationItem.NewStateForFragment(GlobalCaches.Nouns[Nouns.LoyaltyCards], typeof(RewardFragment));
			// The whole list is passed along so RewardFragment can expose it through
			// IHasListItems.ItemList.
			state.Arguments["RewardList"] = this.Data;
			state.Arguments["ListContent"] = dataObject;

			FragmentLocator.FindFragment(state, dataObject);
			this.UpdateFragment(state, true);
		}


		/// <summary>
		/// The check if in range.
		/// </summary>
		/// <param name="item">
		/// The item.
		/// </param>
		/// <returns>
		/// The System.Boolean.
		/// </returns>
		private static bool DateValid(CMSListContent item)
		{
			var startDate = DataHelper.ToDateTimeOffset(item.GetValue(CMSListContent.CMS_START_DATETIME));
			var endDate = DataHelper.ToDateTimeOffset(item.GetValue(CMSListContent.CMS_END_DATETIME));
			// An IsEarning flag of zero or less hides the campaign; when the flag is absent the
			// campaign is kept.
			if (item.ExtraFields.ContainsKey("IsEarning"))
			{
				if (DataHelper.ToInt(item.ExtraFields["IsEarning"]) <= 0)
				{
					return false;
				}
			}


			if (startDate.HasValue && endDate.HasValue)
			{
				// Start and end equal to the minute, seconds ignored, means no date window, so the
				// campaign is always shown. For example, 09:00:10 and 09:00:50 on the same day
				// count as equal.
				if (new DateTimeOffset(startDate.Value.Year, startDate.Value.Month, startDate.Value.Day, startDate.Value.Hour, startDate.Value.Minute, 0, startDate.Value.Offset) ==
					new DateTimeOffset(endDate.Value.Year, endDate.Value.Month, endDate.Value.Day, endDate.Value.Hour, endDate.Value.Minute, 0, endDate.Value.Offset))
				{
					return true;
				}
			}

			// Both bounds are exclusive: a campaign is hidden at its exact start instant and at
			// its exact end instant.
			if (startDate.HasValue && startDate >= DateTimeOffset.Now)
			{
				return false;
			}

			if (endDate.HasValue && endDate <= DateTimeOffset.Now)
			{
				return false;
			}

			return true;
		}
		#endregion
	}
	#endregion

	#region ApplicationValueBase

	/// <summary>
	/// The information fragment.
	/// </summary>
	[DSW(2130903171)]
	[MSW(2131493001)]
	internal sealed class InformationFragment : TemplateFragment
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InformationFragment"/> class.
		/// </summary>
		public InformationFragment()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InformationFragment"/> class.
		/// </summary>
		/// <param name="javaReference">
		/// The java reference.
		/// </param>
		/// <param name="transfer">
		/// The transfer.
		/// </param>
		protected InformationFragment(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
		#endregion

		#region Protected Properties

		/// <summary>
		/// Gets or sets the webView content.
		/// </summary>
		/// <value>
		/// The webView content.
		/// </value>
		[ZSW(2131493019)]
		protected DWWebView wvContent { get; set; }

		/// <summary>
		/// Gets or sets the title text view.
		/// </summary>
		[ZSW(2131492999)]
		protected global::Android.Widget.TextView txtTitle { get; set; }

		#endregion

		#region Overridden Methods


		/// <summary>
		/// The setup view.
		/// </summary>
		protected override void SetupView()
		{
			base.SetupView();
			txtTitle.Text = Title;
			txtTitle.SetTextColor(ApplicationItem.ApplicationValue.TitleColor);
			// The web view is pointed at a blank page before the HTML content is set.
			this.wvContent.ContentUrl = "about:blank";
			this.wvContent.SetValue(this.Content, false);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the content.
		/// </summary>
		protected string Content
		{
			get
			{
				return this[HTMLResources.HTMLText.HTMLKEY_INFORMATION];
			}
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		protected string Title
		{
			get
			{
				return GlobalCaches.Nouns[Nouns.LoyaltyScheme];
			}
		}

		#endregion
	}

	#endregion
}
