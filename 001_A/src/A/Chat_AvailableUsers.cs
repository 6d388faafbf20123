using System;
using System.Linq;
using Android.Widget;
using Android.Views;
using Pelvedor;
using Pelvedor.LabsWidget;
using Pelvedor.Pages;
using Pelvedor.Widgets.DataList;

namespace A
{
    [Respond("Chat__AvailableUsers")]
    sealed class Chat_AvailableUsers : DataList
    {
        internal const string CallbackPath = "Callback";

        BXT _search;

        /// <summary>
        /// The users endpoint template is filled with the configured API base URL.
        /// </summary>
        protected string RequestUrl => string.Format(APIEndpoints.UsersRequestUrl, ApplicationEnvironment.MitaDex.ApiUrl);

        /// <summary>
        /// Optional per-entry hook supplied by the application item; entries are processed normally
        /// when it is absent.
        /// </summary>
        protected Action<CMSListContent> Callback => this.ApplicationItem.getArgument<Action<CMSListContent>>("Callback", null);

        public Chat_AvailableUsers(IntPtr H, Android.Runtime.JniHandleOwnership T) : base(H, T) { }
        public Chat_AvailableUsers() { }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Must run after base creation so the application item and widget arguments are
            // available.
            this.chatAvailableUsers(); // Create and set source
        }

        /// <summary>
        /// Common interface for setting up widget with string.
        /// </summary>
        protected override void setFilterCollection()
        {
            // Grouping and sort are fixed here before the base builds its filters from these
            // arguments.
            this[KnownConstants.ArgumentKeyGroupBy] = StringValues.BuilderNames.BuilderGrouping;
            this[KnownConstants.ArgumentKeySortBy] = KnownConstants.ContentKeyId;

            base.setFilterCollection();
        }

        /// <summary>
        /// Requests data from data API.
        /// </summary>
        protected void chatAvailableUsers()
        {
            this._search = new BXT(
                ApplicationItem, // App item
                ApplicationItem.Caption, // App item name
                this.RequestUrl, // Request url
                Constants.AvailableUsers, // Parameter name
                Constants.AvailableUsers, // Parameter value
                string.Empty, // Replace URL
                AU.DataProviderMethod.GET);

            var guid = ApplicationEnvironment.ApplicationUser.AccountId;

            // Each request replaces earlier results instead of adding to them.
            this._search.IgnorePreviousSearches = true;
            this._search.SetParameterValue("AccountId", guid); // User guid
            this._search.SetParameterValue("MobileApplicationId", ApplicationEnvironment.ApplicationWidget[KnownIdentities.ApplicationSolutionId]);
            this._search.SetParameterValue("MobileApplicationViewId", ApplicationEnvironment.ApplicationWidget[KnownIdentities.PageSolutionId]);

            // filter out the current user from the list
            this[KnownConstants.ArgumentKeyFilter] = StringValues.Filters.NotEqual(Constants.AvailableUserKey, guid.ToString(StringValues.Periods.Straight));
        }

        /// <summary>
        /// Post proccesing of the users in the list.
        /// </summary>
        /// <param name="entry">User entry from response.</param>
        protected override void onEntryCreation(CMSListContent entry)
        {
            // The display label takes the entry's name before the user's guid becomes its name, so
            // list rendering shows the user name.
            entry[KnownIdentities.StockLabel] = entry.Name;

            // Post proccesing of the users
            entry[KnownIdentities.StockName] = entry.GetValue(Constants.AvailableUserGuidKey);

            var c = this.Callback;
            if (c != null)
            {
                // Called after the entry is filled in, so the callback sees the final name and
                // label values.
                c(entry);
            }
        }
    }
}
