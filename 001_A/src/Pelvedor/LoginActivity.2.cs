/*
 * Runs the favorites screen. It builds two data-source items: a GET request for favorites and a
 * POST request for the Analytics Monkey call. It also ensures the parent item has a favorites
 * data-source child and, when a matching login provider is registered, a sign-in child. Setup runs
 * on create and again on activation if either data-source field is null. Each activation applies
 * the favorites filter, starts a reload, and fires the analytics request. That request's success
 * and failure handlers use persisted settings so each reacts only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;

using Pelvedor.Resources;
using Pelvedor.Services;

namespace Pelvedor
{
    internal sealed class LoginActivity : WidgetActivity
    {
        internal const string IsFavoritesEnabledKey = "IsFavoritesEnabled";
        internal const string IsSearchEnabledKey = "IsSearchEnabled";

        /// <summary>
        /// Both fields are set in ConfigureDataSources. OnActivated reconfigures when either is
        /// null, because ExecuteAnalyticsMonkey calls Execute on the analytics item without
        /// checking it.
        /// </summary>
        DataSourceItem dataSourceItemForFavorites;
        DataSourceItem dataSourceItemForAnalyticsMonkey;
        /// <summary>
        /// A cache for FavouriteListDataSourceItemTitle. It is filled on first non-empty read.
        /// </summary>
        string favouriteListDataSourceItemTitle;

        public LoginActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public LoginActivity()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Widgets are configured right after the base creation so the data-source fields are
            // set before the first activation.
            this.ConfigureWidgets();
        }

        public override void OnActivated()
        {
            base.OnActivated();

            if (this.ApplicationRowCellController != null)
            {
                // The favorites filter is on only when the stored value is exactly lowercase
                // "true". "True" or an empty value leaves it off.
                this.ApplicationRowCellController.ShowOnlyFavorites = ApplicationItem[IsFavoritesEnabledKey] == bool.TrueString.ToLower();
                // The reload task is not awaited, so activation continues while favorites refresh.
                var tsk = this.RefreshFavoritesAsync();
            }

            if (this.dataSourceItemForAnalyticsMonkey == null || this.dataSourceItemForFavorites == null)
            {
                this.ConfigureWidgets();
            }

            this.ExecuteAnalyticsMonkey();
        }

        internal string Author
        {
            get
            {
                // Appends the fixed author API path to MitaDex.ApiUrl. The result is the base
                // address for both data sources.
                return string.Format(@"{0}/api/v1/author", MitaDex.ApiUrl);
            }
        }

        internal bool UseGridLayout
        {
            get
            {
                // An empty value falls back to DisabledValue, so grid layout is off unless it is
                // set.
                return this[GeneralProperty.UseGridLayout].IfEmpty(TemplateConstants.DisabledValue).ToBoolean();
            }
        }

        internal bool IsSearchEnabled
        {
            get
            {
                return this[LoginActivity.IsSearchEnabledKey].IfEmpty(TemplateConstants.DisabledValue).ToBoolean();
            }
        }

        internal string FavouriteListDataSourceItemTitle
        {
            get
            {
                // A null or empty cache is recomputed on each read. A title that resolves
                // non-empty is kept for later reads.
                if (string.IsNullOrEmpty(this.favouriteListDataSourceItemTitle))
                {
                    this.favouriteListDataSourceItemTitle = this[GeneralProperty.Title].IfEmpty(CustomResources.Favourites);
                }
                return this.favouriteListDataSourceItemTitle;
            }
        }

        /// <summary>
        /// Left empty, so this activity adds no toolbar of its own.
        /// </summary>
        protected override void OnCreateToolbar()
        {
        }

        void ConfigureWidgets()
        {
            // Data sources are configured first. The list item setup that follows reads properties
            // this activity already holds.
            this.ConfigureDataSources();
            this.ConfigureFavouritesListItem();
            this.ConfigureControllerListItem();
        }

        void ConfigureDataSources()
        {
            // The favorites request is client-only and sends the application type and version ids
            // taken from the resolver's application widget.
            this.dataSourceItemForFavorites = DataSourceItem.Create(this.ApplicationItem, this.ApplicationItem.Caption, this.Author,
                MainController.FavoritesRequestPath, MainController.FavoritesResultPath, MainController.FavoritesQuery.ToJsonValue(), DataProviderMethod.GET);
            this.dataSourceItemForFavorites.IsClientOnly = true;
            this.dataSourceItemForFavorites.SetParameterValue(MainController.ApplicationTypeIdParameter, ServiceConnectionResolver.Instance.ApplicationWidget[GeneralProperty.ApplicationTypeId]);
            this.dataSourceItemForFavorites.SetParameterValue(MainController.ApplicationVersionIdParameter, ServiceConnectionResolver.Instance.ApplicationWidget[GeneralProperty.ApplicationVersionId]);

            // The analytics item's caption is the parent caption plus a fixed suffix. Its URL is
            // the formatted analytics template around Author, and it posts the user account id
            // with the type and version ids.
            this.dataSourceItemForAnalyticsMonkey = DataSourceItem.Create(string.Concat(this.ApplicationItem.Caption, MainController.AnalyticsMonkeyCaptionSuffix),
                string.Format(TemplateResources.AnalyticsMonkeyUrl, this.Author),
                MainController.AnalyticsMonkeyRequestPath, MainController.AnalyticsMonkeyResultPath, DataProviderMethod.POST);
            this.dataSourceItemForAnalyticsMonkey.SetParameterValue(MainController.ApplicationUserInstanceIdParameter, ServiceConnectionResolver.Instance.ApplicationUserInstance.AccountId);
            this.dataSourceItemForAnalyticsMonkey.SetParameterValue(MainController.ApplicationTypeIdParameter, ServiceConnectionResolver.Instance.ApplicationWidget[GeneralProperty.ApplicationTypeId]);
            this.dataSourceItemForAnalyticsMonkey.SetParameterValue(MainController.ApplicationVersionIdParameter, ServiceConnectionResolver.Instance.ApplicationWidget[GeneralProperty.ApplicationVersionId]);
            // The handlers are attached to the item just created. Each call to this method builds
            // new items and subscribes to them.
            this.dataSourceItemForAnalyticsMonkey.Success += this.SendAnalyticsMonkey;
            this.dataSourceItemForAnalyticsMonkey.Failure += this.SendCaughtAnalyticsMonkey;
        }

        void SendCaughtAnalyticsMonkey(object sender, DataProviderErrorEventArgs e)
        {
            // The alert is skipped once either a success or an earlier failure has been recorded,
            // so the error is shown at most once across activations.
            var notyfied = ServiceConnectionResolver.GetSetting(MainController.SendAnalyticsLoginFlow, false).ToBoolean()
                || ServiceConnectionResolver.GetSetting(MainController.SendAnalyticsLoginFlowFailed, false).ToBoolean();

            if (notyfied)
            {
                return;
            }

            ServiceConnectionResolver.SetSetting(MainController.SendAnalyticsLoginFlowFailed, true);
            this.ShowAlert(CustomResources.AnalyticsMonkeyErrorTitle, CustomResources.AnalyticsMonkeyErrorMessage, null, null);
        }

        void SendAnalyticsMonkey(object sender, DataProviderEventArgs e)
        {
            // Only the success flag is checked. A first success after a recorded failure still
            // sets the flag and reloads the content.
            var notyfied = ServiceConnectionResolver.GetSetting(MainController.SendAnalyticsLoginFlow, false).ToBoolean();

            if (notyfied)
            {
                return;
            }

            ServiceConnectionResolver.SetSetting(MainController.SendAnalyticsLoginFlow, true);
            if (this.ContentController != null)
            {
                // The content controller is only reloaded on the first recorded success, and only
                // when a controller exists.
                this.ContentController.Reload(true);
            }
        }

        void ConfigureFavouritesListItem()
        {
            this[GeneralProperty.Template] = TemplateLoader.Load(TemplateConstants.FavoriteListItem);
            this[GeneralProperty.ItemTemplate] = TemplateLoader.Load(TemplateConstants.FavoriteListItemTemplate);
            // bool.ToString gives "True" or "False" with a capital letter.
            this[GeneralProperty.ShowSearch] = this.IsSearchEnabled.ToString();

            if (this.UseGridLayout)
            {
                // The grid split is only set when UseGridLayout is true. Otherwise the existing
                // split values are left as they are.
                this[GeneralProperty.SplitLayout] = TemplateConstants.FavoritesGridLayout;
                this[GeneralProperty.SplitLayoutRows] = TemplateConstants.FavoritesGridRows;
            }

            this[GeneralProperty.Title] = this.FavouriteListDataSourceItemTitle;
            this[TemplateProperty.items.Index] = TemplateConstants.FavoritesIndex;
        }

        void ConfigureControllerListItem()
        {
            // An existing child with the data-source widget id is reused. Otherwise a favorites
            // data-source child is created using the favorites item template.
            var favouritesDataSourceItem = this.ApplicationItem.Children.FirstOrDefault(x => string.Equals(x.WidgetId, WidgetIdUtility.Pelvedor_DataSource, StringComparison.OrdinalIgnoreCase));
            if (favouritesDataSourceItem == null)
            {
                favouritesDataSourceItem = this.ApplicationItem.CreateApplicationItem(CustomResources.FavouritesDataSource, typeof(DataSourceWidget), new KeyValuePair<string, string>[0]);
                favouritesDataSourceItem.IsClientOnly = false;
                favouritesDataSourceItem.WidgetId = WidgetIdUtility.Pelvedor_DataSource;
                favouritesDataSourceItem.Widget = ControllerResources.DataSource;
                favouritesDataSourceItem[TemplateProperty.items.Attribute] = TemplateLoader.Load(TemplateConstants.FavoriteListItemTemplate);
            }

            // The sign-in child is only added when a login provider's name matches the provider
            // name, compared case-insensitively.
            var hasPelvedorLoginProvider = ServiceConnectionResolver.LoginProviders.Any(x => string.Equals(x.Name, UserAccountProvider.PelvedorProviderName, StringComparison.OrdinalIgnoreCase));
            if (hasPelvedorLoginProvider)
            {
                var controllerListTemplate = this.ApplicationItem.Children.FirstOrDefault(x => string.Equals(x.Widget, ControllerResources.Controller, StringComparison.OrdinalIgnoreCase));
                if (controllerListTemplate == null)
                {
                    controllerListTemplate = this.ApplicationItem.CreateApplicationItem(CustomResources.SignIn, typeof(WidgetActivity), new KeyValuePair<string, string>[0]);
                    controllerListTemplate.IsClientOnly = false;
                    controllerListTemplate.WidgetId = WidgetIdUtility.Android_UserAccountSignedOut;
                    controllerListTemplate.Widget = ControllerResources.Controller;
                    controllerListTemplate[GeneralProperty.Template] = TemplateLoader.Load(TemplateConstants.SignInListItemTemplate);
                    // The split layout and rows are set to empty strings on this child.
                    controllerListTemplate[GeneralProperty.SplitLayout] = string.Empty;
                    controllerListTemplate[GeneralProperty.SplitLayoutRows] = string.Empty;
                    controllerListTemplate[GeneralProperty.Title] = CustomResources.SignInTitle;
                    controllerListTemplate
                        .SetValue(CreateApplicationActivity.CmsListDetailTemplateProperty, this[CreateApplicationActivity.CmsListDetailTemplateProperty])
                        .SetValue(TemplateProperty.items.SignInPadId, TemplateConstants.SignInListItem);
                }
            }
        }

        void ExecuteAnalyticsMonkey()
        {
            // The request runs on every activation. Only the persisted flags checked in the
            // handlers limit the reload and the alert.
            this.dataSourceItemForAnalyticsMonkey.Execute();
        }

        internal Task RefreshFavoritesAsync()
        {
            // Favorites refresh reloads all of this activity's data sources.
            return this.ReloadDataSourcesAsync();
        }
    }
}
