/*
 * Drives the comment list for Comments and CommentProvider blocks. OnCreate creates three
 * AMWebservice objects for get, post and delete. They share one URL template, whose placeholders
 * ConfigureParametersForWebService fills from the comment provider, the server item and the active
 * item's key field. Setup wires the delete delegates and the send button from the footer template
 * that EnsureHeaderFooterLoaded loads. Post and delete first attach the user's access token and id
 * through SetUserTokens. Their success handlers unsubscribe and refresh DataContainer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using static Pelvedor.Environment;
using MitaDex;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Widgets
{
    [Widget("CommentProvider")]
    [Widget("Comments")]
    class CommentsController : DLController
    {
        /// <summary>
        /// This is resolved on every read. It first looks for the item whose Id matches
        /// CommentProviderId. Otherwise it takes the first item whose WidgetId is the
        /// CommentProvider widget, and may return null.
        /// </summary>
        private ApplicationItem CommentProvider
        {
            get
            {
                Guid commentProviderId;
                if (Guid.TryParse(ApplicationItem["CommentProviderId"], out commentProviderId))
                {
                    ApplicationItem commentProvider = AppData.MitaDex.DreamApp.Items.FirstOrDefault(i => object.Equals(i.Id, commentProviderId));
                    if (commentProvider != null)
                    {
                        return commentProvider;
                    }
                }

                // Default to the first CommenProvider block.
                return AppData.MitaDex.DreamApp.Items.FirstOrDefault(i => i.WidgetId != null && object.Equals(Guid.Parse(i.WidgetId), Environment.Widgets.CommentProvider));
            }
        }

        /// <summary>
        /// Only ApiUrl is interpolated. The braced names are literal text that SetParameterValue
        /// fills in, giving for example {ApiUrl}/comments/{commentsProvider}/{appItem}/{postId}.
        /// </summary>
        private string CommentUrl => $"{AppData.MitaDex.ApiUrl}/comments/" + "{commentsProvider}/{appItem}/{postId}";
        private AMWebservice postWebService;
        private AMWebservice getWebService;
        private AMWebservice deleteWebService;

        private DWButton sendButton;
        private DWTextField commentField;

        public CommentsController()
        { }

        public CommentsController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        { }

        private void ShowMessage(string message)
        {
            AppData.Services.IUIService.ShowAlertMessage(string.Empty, message, new[] { L.S["Ok"] }, null);
        }

        public override ApplicationItem ApplicationItem
        {
            get
            {
                return base.ApplicationItem;
            }
            set
            {
                // Each assigned item has featured items, header and footer turned off before the
                // base sees it. EnsureHeaderFooterLoaded then puts the comment footer back.
                value[EnableFeaturedItemsProperty] = false.ToString();
                value[HeaderTemplateProperty] = string.Empty;
                value["FooterTemplate"] = string.Empty;

                base.ApplicationItem = value;
            }
        }

        /// <summary>
        /// Deletion is allowed only when the comment's userId parses as a Guid equal to the
        /// logged-in user's AccountId.
        /// </summary>
        protected bool CanDeleteItem(CMSListContent content)
        {
            var user = AppData.MitaDex.DreamApp.ApplicationUserInstance;
            if (user == null)
            {
                return false;
            }

            Guid userId;
            if (!Guid.TryParse(MitaDex.Global.DBString(content["userId"]), out userId))
            {
                return false;
            }

            if (object.Equals(user.AccountId, userId))
            {
                return true;
            }

            return false;
        }

        protected void DeleteItem(CMSListContent content)
        {
            // Without login tokens or a delete service nothing is sent. EnsureLoginTokens may
            // start a re-login in the background.
            if (SetUserTokens(deleteWebService))
            {
                // commentId fills the {commentId} placeholder that SetupDeleteWebService appends
                // to the URL.
                deleteWebService.SetParameterValue("commentId", Global.DBString(content["commentId"]));
                // Removing the handler before adding it keeps one subscription across repeated
                // deletes.
                deleteWebService.OnSuccess -= OnDeleteSucces;
                deleteWebService.OnSuccess += OnDeleteSucces;

                deleteWebService.Execute();
            }
        }

        void OnDeleteFailed(object sender, AMWebserviceOnFailedEventArgs e)
        {
        }

        void OnDeleteSucces(object sender, AMWebserviceOnSuccessEventArgs e)
        {
            deleteWebService.OnSuccess -= OnDeleteSucces;
            deleteWebService.OnFailure -= OnDeleteFailed;

            // Update(true) reloads the list so the deleted comment disappears.
            DataContainer.Update(true);
        }

        protected override bool EnsureHeaderFooterLoaded()
        {
            // The bundled footer template supplies the txtComment field and btnSend button that
            // Setup and SendButtonClick look up.
            this.ApplicationItem["FooterTemplate"] = FileManager.ReadResourceAsString("Widgets/Comments/Templates/CommentControlsTemplate.xml");
            return base.EnsureHeaderFooterLoaded();
        }

        /// <summary>
        /// The web services are set up as the screen is made, before its first show looks up the list's data source
        /// (the get service is that source).
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Services are created only when a provider resolves. ConfigureParametersForWebService
            // reads CommentProvider's fields. Without a provider the fields stay null, so
            // SetUserTokens returns false and sending or deleting does nothing.
            if (CommentProvider != null)
            {
                SetupGetWebService();
                SetupPostWebService();
                SetupDeleteWebService();
            }
            else
            {
                Log.Info("Comment block without provider");
            }
        }

        protected override void Setup()
        {
            // The list uses these delegates to decide whether a row can be deleted and to perform
            // the delete.
            canDeleteItemDelegate = CanDeleteItem;
            deleteItemDelegate = DeleteItem;

            Log.Trace(CommentProvider?.ServerId.ToString() ?? string.Empty);

            EmptyViewText = L.S["There are no comments."];

            // When no item template is configured, a default one shows the user and message fields
            // of each comment.
            if (string.IsNullOrEmpty(this.ApplicationItem[ItemTemplateProperty]))
            {
                this.ApplicationItem[ItemTemplateProperty] = "<container direction=\"V\" margin=\"5\"> <label field=\"user\" margin=\"5\" /><label field=\"message\" margin=\"5\" /></container>";
            }

            base.Setup();

            // The footer is looked up only after base.Setup. A footer without btnSend leaves
            // sending unwired.
            if (footerLayout != null)
            {
                sendButton = footerLayout.FindControl<DWButton>("btnSend");
                if (sendButton != null)
                {
                    sendButton.OnClick += SendButtonClick;
                }
            }
        }

        private bool EnsureLoginTokens(out string accessToken, out string userId)
        {
            accessToken = null;
            userId = null;

            var user = AppData.MitaDex.DreamApp.ApplicationUserInstance;
            // A missing user or empty account starts IsInRole on a background task without waiting
            // for it. The current action then returns false, so the user has to retry after
            // logging in.
            if (user == null || object.Equals(user.AccountId, Guid.Empty))
            {
                // Re-login.
                Task.Run(() => AppData.Services.IApplicationUserAccountService.IsInRole(AuthorizationLevel.Authorized, true, "application"));

                return false;
            }

            if (object.Equals(user.AccountId, Guid.Empty))
            {
                return false;
            }
            // userId is set before the token checks, but the caller uses it only when the method
            // returns true.
            userId = user.AccountId.ToString();

            if (user.Tokens == null)
            {
                Log.Info("no Tokens available for AccessToken");
                return false;
            }
            // Success requires an "accessToken" entry in the user's Tokens.
            if (!user.Tokens.TryGetValue("accessToken", out accessToken))
            {
                Log.Info("AccessToken not found in tokens, try to re-login");
                return false;
            }

            return true;
        }

        private bool SetUserTokens(AMWebservice webService)
        {
            string accessToken, userId;

            if (webService == null)
            {
                return false;
            }

            if (EnsureLoginTokens(out accessToken, out userId))
            {
                // The token and the account id are passed as the AM-AccessToken and AM-UserId
                // parameters on every post and delete.
                webService.SetParameterValue("AM-AccessToken", accessToken);
                webService.SetParameterValue("AM-UserId", userId);

                return true;
            }

            return false;
        }

        private void SendButtonClick(object sender, EventArgs e)
        {
            if (SetUserTokens(postWebService))
            {
                string message = null;
                // The message is taken from txtComment. A missing or empty message shows an alert
                // and sends nothing.
                if (footerLayout.Controls.ContainsKey("txtComment"))
                {
                    message = footerLayout.Controls["txtComment"].Value;
                }

                if (string.IsNullOrEmpty(message))
                {
                    ShowMessage(L.S["We couldn't send your message"]);
                    return;
                }

                postWebService.SetParameterValue("message", message);

                postWebService.OnFailure -= OnPostFailed;
                postWebService.OnFailure += OnPostFailed;

                postWebService.OnSuccess -= OnPostSucces;
                postWebService.OnSuccess += OnPostSucces;

                (footerLayout.Controls["btnSend"] as Scripting.ButtonProxy).Enabled = false;

                // The send button stays disabled until OnPostFailed or OnPostSucces turns it back
                // on.
                postWebService.Execute();
            }
        }

        void OnPostFailed(object sender, AMWebserviceOnFailedEventArgs e)
        {
            // Only the failure handler is removed here. The success subscription stays until the
            // next send re-adds it.
            postWebService.OnFailure -= OnPostFailed;

            // Control changes in these handlers go through UIManager.Execute.
            UIManager.Execute(() =>
            {
                (footerLayout.Controls["btnSend"] as Scripting.ButtonProxy).Enabled = true;
            });
        }

        void OnPostSucces(object sender, AMWebserviceOnSuccessEventArgs e)
        {
            postWebService.OnSuccess -= OnPostSucces;

            // On success the field is cleared, the button is re-enabled, a confirmation is shown
            // and the list is reloaded so the new comment appears.
            UIManager.Execute(() =>
            {
                footerLayout.Controls["txtComment"].Value = string.Empty;
                (footerLayout.Controls["btnSend"] as Scripting.ButtonProxy).Enabled = true;
                ShowMessage(L.S["Your message has been sent."]);

                DataContainer.Update(true);
            });

        }

        private void ConfigureParametersForWebService(AMWebservice webService)
        {
            // DataProviderCompany is read as an integer and cast to Environment.CommentProvider to
            // fill {commentsProvider}.
            webService.SetParameterValue("commentsProvider", (Environment.CommentProvider)Global.DBInt(CommentProvider["DataProviderCompany"]));
            webService.SetParameterValue("appItem", ApplicationItem.ServerId.ToString());

            string keyField = ApplicationItem["keyField"];
            // postId is the active item's value for keyField. When there is no active item or no
            // keyField it is "0".
            if (ActiveCMSListContentItem != null && !string.IsNullOrEmpty(keyField))
            {
                webService.SetParameterValue("postId", ActiveCMSListContentItem.GetValue(keyField));
            }
            else
            {
                webService.SetParameterValue("postId", "0");

                Log.Info("No current item/field found to post comments for");
            }
        }

        protected virtual void SetupGetWebService()
        {
            // The get service is bound to ApplicationItem and serves as the list's data source.
            // The post and delete services below are created with FromDefinition, which is not
            // given the item.
            getWebService = AMWebservice.FromDefinitionForApplicationItem(
                ApplicationItem,
                ApplicationItem.Caption,
                CommentUrl,
                "Widgets/Comments/Definitions/CommentFeedInputDefinition.xml",
                "Widgets/Comments/Definitions/CommentFeedOutputDefinition.xml",
                Global.DBGuid("ae09003f-643d-4258-99dd-95458b461de8"),
                DataProviderMethod.GET);

            if (getWebService == null)
            {
                Log.Info("Could not create get Web Service");
                return;
            }

            ConfigureParametersForWebService(getWebService);
        }

        protected virtual void SetupPostWebService()
        {
            postWebService = AMWebservice.FromDefinition("Post",
                CommentUrl,
                "Widgets/Comments/Definitions/CommentPostInputDefinition.xml",
                "Widgets/Comments/Definitions/CommentFeedOutputDefinition.xml",
                DataProviderMethod.POST
                );

            if (postWebService == null)
            {
                Log.Info("Could not create post Web Service");
                return;
            }

            ConfigureParametersForWebService(postWebService);
        }

        protected virtual void SetupDeleteWebService()
        {
            // Delete reuses the post input definition and extends the shared URL with a
            // {commentId} placeholder, which DeleteItem fills.
            deleteWebService = AMWebservice.FromDefinition("Delete",
                CommentUrl + "/{commentId}",
                "Widgets/Comments/Definitions/CommentPostInputDefinition.xml",
                "Widgets/Comments/Definitions/CommentFeedOutputDefinition.xml",
                DataProviderMethod.DELETE
            );

            if (deleteWebService == null)
            {
                Log.Info("Could not create delete Web Service");
                return;
            }

            ConfigureParametersForWebService(deleteWebService);
        }
    }

}
