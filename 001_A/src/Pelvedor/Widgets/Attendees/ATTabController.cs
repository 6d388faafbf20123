using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using static Pelvedor.Environment;

namespace Pelvedor.Widgets.Attendees
{
	/// <summary>
	/// Tab host for the directory: an attendees tab, an optional favourites tab and the app-wide
	/// chat tab when one exists.
	/// </summary>
	class ATTabController : MenuTabbar
	{
		#region Fields

		DWLabel _chatBadge;
		ApplicationItem _attendeesApplicationItem;
		ApplicationItem _chatApplicationitem;
		object _attendeesTab, _favoriteTab, _chatTab;

		#endregion

		#region Constructors

		public ATTabController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership transfer) : base(IntPtr.Zero, transfer) {}

		public ATTabController() {}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Tabs are only built on first creation; if children already exist they are reused as
			// the tabs.
			if (ApplicationItem.Children.IsEmpty())
				CreateTabs();
		}

		#endregion

		#region Protected Methods

		protected override MenuLayoutData ParseLayout()
		{
			var baseLayout = base.ParseLayout();
			baseLayout.FontSize = 11.4f;
			baseLayout.ItemImageAlignment = DWAlignment.ScaleToFill;
			baseLayout.ItemImagePadding = DWPadding.Zero;
			baseLayout.itemImagePressedId = ApplicationItem.Style.GetCustomButtonImage(DWButtonType.TabHeaderButton, "Selected");
			// Layout is fixed at five columns regardless of how many tabs are created.
			baseLayout._columns = 5f;
			return baseLayout;
		}

		public override void OnShow()
		{
			base.OnShow();
			Update();
			UpdateChatBadge();
		}

		protected ApplicationItem InsertApplicationItemTab(ApplicationItem item)
		{
			return base.AddTab(item);
		}

		protected ApplicationItem InsertFavoriteTab(string title, string image)
		{
			// The favourites tab is a copy of the attendees item whose "favorites_only" flag makes
			// ATController filter the list.
			var favoriteItem = _attendeesApplicationItem.Copy().AppendToApp();
			favoriteItem.Caption = title;
			favoriteItem.Image = image;
			favoriteItem["favorites_only"] = "1";
			favoriteItem["EmptyText"] = L.S["You don't yet have any favorites"];
			return AddTab(favoriteItem);
		}

		DWLabel ChatBadge {get {
				if (this.IsDisposed())
					return null;
				// The badge is recreated when its view was destroyed, for example after the tab
				// bar was rebuilt.
				if (_chatBadge.IsDestroyed())
				{
					CreateChatBadge();
				}
				return _chatBadge;
			}}

		void CreateChatBadge()
		{
			// The tab index comes from the chat item's position among the children; if no view
			// group is found there, no badge is created.
			var tabHost = TabBar.GetTab (this.ApplicationItem.Children.IndexOf(_chatApplicationitem)) as ViewGroup;
			if (tabHost != null)
			{	_chatBadge = new DWLabel (Context);
				_chatBadge.SetBackgroundColor (Color.Red);
				_chatBadge.SetTextColor (Color.White);
				_chatBadge.Gravity = GravityFlags.Center;
				_chatBadge.Text = "★";
				_chatBadge.SetPadding (5);
				_chatBadge.LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent){ Gravity = GravityFlags.Right };
				_chatBadge.Visibility = ViewStates.Gone;
				tabHost.AddView (_chatBadge);
			}	
		}

		void UpdateChatBadge()
		{
			try
			{	Task.Run(async() =>
				{	if (this.IsDisposed()) return;
					if (_chatApplicationitem != null)
					{	var hasUnreadMessages = await CHATController.HasUnreadMessages (_chatApplicationitem);
						UIManager.Execute(()=>{
							ChatBadge.NotDestroyed((b)=> { return b.SetVisible(hasUnreadMessages); });
						});
					}
				}).ConfigureAwait (false);
			}
			catch (Exception ex)
			{
				Log.Error ("Error updating chat badge: {0}", ex.ToString ());
			}
		}

		#endregion

		#region Private Methods

		internal bool IsFavoritesEnabled { get { return MitaDex.Global.DBBool(this[ATController.IsFavoritesEnabledProperty]); } set { this[ATController.IsFavoritesEnabledProperty] = value.ToString(); } }
		internal bool IsSearchEnabled { get { return MitaDex.Global.DBBool(this[ATController.IsSearchEnabledProperty]); } set { this[ATController.IsSearchEnabledProperty] = value.ToString(); } }

		void CreateTabs()
		{
			_attendeesApplicationItem = ApplicationItem.Children.FirstOrDefault(applicationItem => applicationItem.ControllerType == typeof(ATController));
			if (_attendeesApplicationItem == null)
			{
				// Existing children are snapshotted first, then moved under the new attendees item
				// so the list tab owns them instead of the tab host.
				var children = ApplicationItem.Children.ToArray ();
				_attendeesApplicationItem = this.ApplicationItem.CreateChild(this.ApplicationItem.Caption, typeof(ATController));
				// A missing shake-button image falls back to the parent item's image.
				_attendeesApplicationItem.Image = AddColorIcon(_attendeesApplicationItem["FilterShakeButton"]) ?? ApplicationItem.Image;
				_attendeesApplicationItem.Widget = this.ApplicationItem.Widget;
				_attendeesApplicationItem.WidgetId = this.ApplicationItem.WidgetId;
				_attendeesApplicationItem.AddProperty ("IsFavoritesEnabled", IsFavoritesEnabled).AddProperty ("IsSearchEnabled", IsSearchEnabled).AddProperty("SkipListWithOneItem", false);
				_attendeesApplicationItem.Children = children.ToList ();
				foreach(var c in _attendeesApplicationItem.Children) c.Parent = _attendeesApplicationItem;
			}
			_attendeesTab = InsertApplicationItemTab (_attendeesApplicationItem);

			if (IsFavoritesEnabled)
			{
				_favoriteTab = InsertFavoriteTab (this["FavoriteTabText"].OrWhenNullOrEmpty (L.S["Favorites"]), AddColorIcon(ApplicationItem.Style.GetCustomButtonImage (DWButtonType.FavoriteActive)));
			}
		
			// The chat item is found app-wide by widget id; without one, no chat tab or badge
			// appears.
			_chatApplicationitem = AppData.Services.IApplicationService.CurrentApplication.Items.FirstOrDefault(applicationItem => string.Equals(applicationItem.WidgetId, "BDABAF66-DBB4-44AF-A2DA-6C9E6A953D69", StringComparison.OrdinalIgnoreCase));
			if (_chatApplicationitem != null)
				_chatTab = InsertApplicationItemTab (_chatApplicationitem);
		}

		protected string AddColorIcon(string image)
		{
			// Null or empty passes straight through; any other value must parse as a Guid, or
			// Guid.Parse throws.
			if (string.IsNullOrEmpty(image)) return image;
				var sollevanImageId = Guid.Parse (image);
				if (AppData.MitaDex != null && AppData.MitaDex.DreamApp != null && AppData.MitaDex.DreamApp.PelveDorImages != null) {
					var existingImage = AppData.MitaDex.DreamApp.PelveDorImages.FirstOrDefault (icon => icon.Id == sollevanImageId);
					if (existingImage == null) {
						existingImage = new DataModel.ImageMetaData () { Id = sollevanImageId };
						AppData.MitaDex.DreamApp.PelveDorImages.Add (existingImage);
					}
					// Registers the image, adding it if unknown, so its colour can be changed; the
					// same id string is returned unchanged.
					existingImage.CanChangeColor = true;
				}
			return image;
		}

		#endregion

		#region Static

		[System.Reflection.ObfuscationAttribute(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			var applicationUserId = AppData.MitaDex.DreamApp.ApplicationUserInstance.AccountId;

			// Users without an account id are sent to the introduction screen instead of the tabs.
			if (applicationUserId == Guid.Empty)
				applicationItem.ControllerType = typeof(ATIntroductionController);
		}

		#endregion
	}
}
