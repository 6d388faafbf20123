using System;
using System.Threading.Tasks;

using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

using Pelvedor;
using Pelvedor.Droid.Library;
using Pelvedor.Droid.Library.Controls.Views;
using Pelvedor.DataModel;


namespace A
{
	///<description>
	///Categories Notifications panel.
	///</description>
	[PanelGuid("86142FF4-B586-4E75-8980-CE086B18927C")]
	[PanelType("MessagesCategories")]
	internal sealed class CategoriesNotificationsPanel:
		ListPanel<Pelvedor.CMSListContent>
	{
        /// <summary>
        /// XML template for a notification category.
        /// </summary>
        internal const string CellTemplate =
            @"<container direction=""horizontal"" margin=""3,10,3,10"">
  <label field=""name"" fontSize=""15"" bold=""true"" textColor=""title"" height=""34"" />
  <image width=""13"" height=""13"" name=""checkbox"" padding=""0,0,0,5"" gravity=""right"" />
</container>";

        /// <summary>
        /// XML template for header text in the notification category list.
        /// </summary>
        internal const string HeaderTemplate =
            @"<container direction=""vertical"" margin=""10"">
  <label name=""lblHeaderText"" value=""AM:Translate([Select one or more categories that you find interesting and would like to receive notifications about.])"" textColor=""body"" height=""wrap_content"" />
</container>";

        /// <summary>
        /// Text reporting the absence of additional subscriptions.
        /// </summary>
        internal const string NoSubscriptionsText = "There are no additional subscriptions available";
        
        /// <summary>
		///Initializes the type instance and sets default configuration.
		///</summary>
		public
		CategoriesNotificationsPanel()
		{
            //Load Arguments
            PanelKey = StringTable.Get(200754);
        }
		
		///<summary>
        /// Default constructor.
        ///</summary>
        ///<remarks>
        ///Do not add any initialization to constructors - this will interfere with Mono Android's type
        ///wire-up functionality! Use Initialize() instead.
        ///</remarks>
        public
        CategoriesNotificationsPanel(nint handle, JniHandleOwnership transfer)
            : base( handle, transfer )
        {
        }

        /// <summary>
        /// Initialize() triggered event.
        /// </summary>
        protected override void OnInitialize() {
            //Events
            base.OnInitialize();
            LayoutMode = SharedStrings.Values[ StringTable.Get(199784) ];

            // The header needs list-level layout params (match_parent width, wrap_content height)
            // because it is added through AddHeaderView, not to a plain view group.
            var notificationText = new FrameLayout(this.ActivityContext);
            notificationText.LayoutParameters = new AbsListView.LayoutParams(-1, -2);

            // The template is bound to an empty object so its text renders; it reads no fields
            // from the data context.
            RenderTemplate(PlaceHolderText, notificationText, (element) => {
                if (element != null)
                    element.SetDataContext(new object(), false);
            });

            // AddHeaderView must run before the adapter is set up, or some Android versions refuse
            // to add the header to the list.
            this.ListView.AddHeaderView(notificationText);
            // The filter and sort are set before the fetch below, so the first results are already
            // filtered and sorted when shown.
            this.InitializeAdapter();

            //Fetch data
            #pragma warning disable 4014
            this.LoadDataAsync<Pelvedor.CMSListContent>(null, false).ConfigureAwait(false);
            #pragma warning restore 4014
        }

        /// <summary>
        /// AttachToLogicalParent() triggered event.
        /// </summary>
        public override void OnAttachedToLogicalParent() {
            base.OnAttachedToLogicalParent();

        }

        /// <summary>
        /// Handles the Initialize() event for the adapter.
        /// </summary>
        /// <param name="position">The position of the cell.</param>
        /// <param name="cell">The cell being initialized.</param>
        /// <param name="obj">The category shown by the cell.</param>
        protected override void OnAdapterViewInitialize(int position, ListCell<CMSListContent> cell, CMSListContent obj)
        {
            base.OnAdapterViewInitialize(position, cell, obj);

            // A null drawable clears the image, so an unsubscribed category shows an empty
            // checkbox area and no mark.
            var checkimage = (this.CheckForSubscription(obj) ? DrawableFactory.CreateTinted(ApplicationItem.Theme, 2130837605, (int)ApplicationItem.Theme.SubscriptColor) : null);

            var check = cell.View.FindByName<Pelvedor.DWImageView>( StringTable.Get(123124) ) ;
            check.SetImageDrawable( checkimage );
        }

        /// <summary>
        /// Toggles the subscription of the clicked category and refreshes its checkbox.
        /// </summary>
        protected override async void OnAdapterViewClick(ListCell<CMSListContent> cell)
        {
            base.OnAdapterViewClick(cell);
            // The cell is redrawn only after the toggle finishes, so the mark shows the saved
            // state even when the toggle fails.
            await this.SubscribeStatus(cell.DataObject);
            // SubscribeStatus runs on a pool thread and the await may resume off the UI thread, so
            // the view is updated through the dispatcher.
            UiDispatcher.Post( () => {
                var checkimage = (this.CheckForSubscription(cell.DataObject) ? DrawableFactory.CreateTinted(ApplicationItem.Theme, 2130837605, (int)ApplicationItem.Theme.SubscriptColor) : null);
                var check = cell.View.FindByName<Pelvedor.DWImageView>( StringTable.Get(123124) );
                check.SetImageDrawable( checkimage );
            });
        }

        /// <summary>
        /// Gets the notification settings text of the application.
        /// </summary>
        internal string NotificationSettingsText
        {
            get {
                ApplicationInfo appinfo = App.Current.DataProvider.ApplicationInstance;
                if (appinfo == null || appinfo.PushNotificationWidget == null) {
                    return SharedStrings.Values[StringTable.Get(199879)];
                }
                // Coalesce falls back to the shared default text when the widget has no value for
                // this key; the null check above covers a missing widget.
                return TextHelper.Coalesce(appinfo.PushNotificationWidget[StringTable.Get(200085)], SharedStrings.Values[StringTable.Get(199879)]);
            }
        }

        /// <summary>
        /// Gets the placeholder shown above the category list.
        /// </summary>
        internal string PlaceHolderText
        {
            get {
                ApplicationInfo appinfo = App.Current.DataProvider.ApplicationInstance;
                if (appinfo == null || appinfo.PushNotificationWidget == null) {
                    return (StringTable.Get(200126));
                }
                // The fallback here is a literal table string rather than a shared value, unlike
                // NotificationSettingsText.
                return TextHelper.Coalesce(appinfo.PushNotificationWidget[StringTable.Get(200636)], StringTable.Get(200126));
            }
        }

        /// <summary>
        /// Sets the filter and the sort order of the list.
        /// </summary>
        protected void InitializeAdapter() {
            this.FilterExpression = CategoryFilter;
            this.SortBy( new SortDescriptor<Pelvedor.CMSListContent>( SortDirection.Ascending, (element) => element.Name ) );
        }

        /// <summary>
        /// Determines if a category should be displayed.
        /// </summary>
        private bool CategoryFilter(CMSListContent element) {
            // Entries with an empty Guid or a blank name are hidden, so every listed row has an id
            // to subscribe with and a name to sort by.
            return (element.Id != System.Guid.Empty) && !string.IsNullOrWhiteSpace( element.Name );
        }

        /// <summary>
        /// Determine if a user is subscribed.
        /// </summary>
        protected bool CheckForSubscription (CMSListContent content) {
            Guard.NotNull(StringTable.Get(200685), content);
            // A value saved locally by SubscribeStatus takes priority; the second field is read
            // only when no local value exists.
            var subscriptions = content.GetValue( StringTable.Get(200702) );
            if (subscriptions != null)
                return A.Converters.ToBoolean(subscriptions);
            
            // ToBoolean receives null when the fallback field is also missing.
            return A.Converters.ToBoolean(content.GetValue( StringTable.Get(200723) ));
        }

        /// <summary>
        /// Subscribe/unsubscribe to selected category.
        /// </summary>
        protected Task<bool> SubscribeStatus (CMSListContent item) {
            Guard.NotNull(StringTable.Get(200685), item);
            // The toggle runs on a pool thread; the return value is true only when the server
            // accepted the change.
            return Task.Run( async () => {
                // The current state decides the direction, so a second click reverses the first
                // once it has been saved.
                if (CheckForSubscription(item)) {
                    bool unsubscribed = await App.Current.DataProvider.UnregisterContentChangedNotification(item.Id);
                    if (unsubscribed) {
                        // The new state is saved only after the server confirms, so a failed call
                        // leaves the checkbox unchanged.
                        item.SaveValue( StringTable.Get(200702), StringTable.Get(120082) );
                        return true;
                    }
                } else {
                    bool subscribed = await App.Current.DataProvider.RegisterContentChangedNotification(item.Id);
                    if (subscribed) {
                        item.SaveValue( StringTable.Get(200702), StringTable.Get(82658) );
                        return true;
                    }
                }

                // Both failure paths reach this point; the dialog has one button and no answer
                // callback.
                this.ShowDialog(
                    SharedStrings.Values[StringTable.Get(160978)],
                    SharedStrings.Values[StringTable.Get(315233)],
                    new [] { SharedStrings.Values[StringTable.Get(191774)] },
                    null);
                return false;
            });
        }

	}
}
