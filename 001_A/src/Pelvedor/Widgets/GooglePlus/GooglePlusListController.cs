/*
 * Prepares a GooglePlus feed widget before it is shown, and passes the tapped post on to its
 * comments list. PreInitializeWidget sets the feed templates, then finds or creates three
 * webservices named from the item id: the public activities feed, the profile info used for the
 * header, and the comments feed. The comments feed is bound to a comments child item, which the
 * method also finds or creates. The feed and profile services get their userid on every call. The
 * comments service gets its postid only in HandleItemSelected, which looks the service up by the
 * same name format before the base selection handling runs.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using MitaDex;

namespace Pelvedor.Widgets.GooglePlus
{
    [Widget("GooglePlus")]
    class GooglePlusListController : DLController
    {
        #region Construction

        public GooglePlusListController() { }

        public GooglePlusListController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        #endregion

        #region Properties
        internal const string AccountProperty = "account";
        internal const string UsernameProperty = "username";
        #endregion

        #region PelveDor Methods

        [Obfuscation(Exclude = true)]
        public static void PreInitializeWidget(ApplicationItem applicationItem)
        {
            applicationItem.AddProperty(ItemTemplateProperty, Pelvedor.Resources.TemplateResources.GooglePlusListItem)
                .AddProperty(HeaderTemplateProperty, Pelvedor.Resources.TemplateResources.GooglePlusHeaderTemplate);

            var webserviceName = string.Format("{0}_GeneratedWebService", applicationItem.Id);
            // The lookup is by name and ignores case, so a service made by an earlier call for the
            // same item id is reused instead of built twice.
            AMWebservice webservice = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(webserviceName, StringComparison.OrdinalIgnoreCase);
            if (webservice == null)
            {
                webservice = AMWebservice.FromDefinitionForApplicationItem(
                    applicationItem, 
                    webserviceName,
                    "https://www.googleapis.com/plus/v1/people/{userid}/activities/public",
                    "Widgets/GooglePlus/Definitions/GooglePlusInputDefinition.xml",
                    "Widgets/GooglePlus/Definitions/GooglePlusOutputDefinition.xml",
                    new Guid("902b793a-cddd-4430-bde5-be0b598db78f"),
                    Environment.DataProviderMethod.GET);
            }
            // This is set on every call, even for a reused service, so a changed account reaches
            // the request. The account value wins, and username is the OrWhenNullOrEmpty fallback.
            webservice.SetParameterValue("userid", applicationItem[AccountProperty].OrWhenNullOrEmpty(applicationItem[UsernameProperty]));

            var profileWebserviceName = string.Format("{0}_GeneratedWebService_ProfileInfo", applicationItem.Id);
            var profileWebservice = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(profileWebserviceName, StringComparison.OrdinalIgnoreCase);
            if (profileWebservice == null)
            {
                profileWebservice = AMWebservice.FromDefinition(
                    profileWebserviceName,
                    "https://www.googleapis.com/plus/v1/people/{userid}",
                    "Widgets/GooglePlus/Definitions/GooglePlusProfileInputDefinition.xml",
                    "Widgets/GooglePlus/Definitions/GooglePlusProfileOutputDefinition.xml",
                    Environment.DataProviderMethod.GET);

                // Unlike the feed service, this one is added to the application's webservice list
                // here. The header data provider properties are set only when the service is
                // created, so a reused service keeps the header wiring from the first call.
                AppData.Services.IApplicationService.CurrentApplication?.Webservices.Add(profileWebservice);

                applicationItem.AddProperty(HeaderDataProviderIdProperty, profileWebservice.Id)
                    .AddProperty(HeaderDataProviderTableIdProperty, "78099e7d-c4ef-4d07-a62e-91f35a230dbf");
            }
            profileWebservice.SetParameterValue("userid", applicationItem[AccountProperty].OrWhenNullOrEmpty(applicationItem[UsernameProperty]));

            // A child counts as the comments item when its Widget equals GooglePlus, ignoring
            // case, and the first match is used.
            var commentItem = applicationItem.Children.FirstOrDefault(child => string.Equals(child.Widget, "GooglePlus", StringComparison.OrdinalIgnoreCase));
            if (commentItem == null)
            {
                commentItem = applicationItem.CreateChild(System.L.S["Comments"], Widget.FindView("Lijst"))
                    .AddProperty(ItemTemplateProperty, Pelvedor.Resources.TemplateResources.GooglePlusCommentsListItem)
                    .AddProperty(EmptyViewTextProperty, System.L.S["There are no comments"])
                    .AddProperty(HeaderTemplateProperty, Pelvedor.Resources.TemplateResources.GooglePlusCommentsHeaderTemplate);
                // Copying the parent's Widget lets the lookup above find this child on a later
                // call, as long as the parent's Widget is GooglePlus. Otherwise each call would
                // create another comments child.
                commentItem.Widget = applicationItem.Widget;
                commentItem.WidgetId = "8F2C102E-FBD6-E111-BE16-00155D130A1E";
                commentItem.IsClientOnly = false;
                commentItem.IsDataSource = true;
            }

            var commentWebserviceName = string.Format("{0}_GeneratedWebService_Comments", applicationItem.Id);
            if (AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(commentWebserviceName, StringComparison.OrdinalIgnoreCase) == null)
            {
                // The comments service is attached to the comments child, not to the feed item.
                // Its {postid} is the tapped activity's id (HandleItemSelected).
                AMWebservice.FromDefinitionForApplicationItem(
                    commentItem,
                    commentWebserviceName,
                    "https://www.googleapis.com/plus/v1/activities/{postid}/comments",
                    "Widgets/GooglePlus/Definitions/GooglePlusCommentInputDefinition.xml",
                    "Widgets/GooglePlus/Definitions/GooglePlusCommentOutputDefinition.xml",
                    new Guid("263d6028-8a56-465c-bcc0-3bfa7a430456"),
                    Environment.DataProviderMethod.GET);
            }
        }

        protected override void HandleItemSelected(CMSListContent selectedItem, ArgumentStore arguments, bool animated)
        {
            // The name must be built with the same format as in PreInitializeWidget. If no such
            // service exists, nothing is set, and a null selection sets postid to null. This runs
            // before the base handler so that whatever the selection opens sees the new post id.
            AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(string.Format("{0}_GeneratedWebService_Comments", ApplicationItem.Id), StringComparison.OrdinalIgnoreCase)?.SetParameterValue("postid", selectedItem?["postid"]);
            base.HandleItemSelected(selectedItem, arguments, animated);
        }
        #endregion
    }
}
