/*
 * Shows a list of comments in the current view and lets the signed-in user post new comments and
 * delete their own. DoTask sets the list's delete hooks and, once a login or multi-use widget
 * instance is found, builds three RPC executors (get, post, delete) against the comments service
 * URL. It then hooks the script's save button. Before a post or delete runs, the user's account id
 * and validation token are written onto the executor, and a missing user opens the login dialog
 * instead. When a save or delete finishes, the get executor runs again so the list reloads.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
    /// <summary>
    /// Registered under two keys, so either name resolves to this handler.
    /// </summary>
    [DataRetrieverKey("CommentProvider")]
    [DataRetrieverKey("Comments")]
    internal sealed class CommentsProvider : ListContentHandlerBase
    {
        /// <summary>
        /// These executors stay null until DoTask finds a widget instance and the matching
        /// TryToCreate call returns one.
        /// </summary>
        private RPCDataProviderExecutor m_postProvider;
        private RPCDataProviderExecutor m_getProvider;
        private RPCDataProviderExecutor m_deleteProvider;
        /// <summary>
        /// Looked up from the script factory after base.DoTask; its Click event starts a post.
        /// </summary>
        private DWButton m_saveButton;
        private ApplicationItem m_veApplicationItem;

        public CommentsProvider()
        {
        }

        /// <summary>
        /// Used by the Android runtime when wrapping an existing Java object; the handle and its
        /// ownership are passed to the base.
        /// </summary>
        public CommentsProvider(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) : base(intPtr, jniHandleOwnership)
        {
        }

        /// <summary>
        /// Evaluated afresh on every access. It prefers the item whose id is stored as
        /// LoginWidgetId. If that setting is missing, is not a Guid, or matches no item in the
        /// current view, it falls back to the first item whose WidgetId is the multi-use
        /// application id.
        /// </summary>
        private WidgetInstance MultiUsePelvedorWidgetInstance
        {
            get
            {
                if (Guid.TryParse(ApplicationItem["LoginWidgetId"], out var loginWidgetId))
                {
                    var loginWidget = MitaDexApplication.MitaDex.CurrentView.Items.FirstOrDefault(widgetInstance => Equals(widgetInstance.Id, loginWidgetId));
                    if (loginWidget != null)
                    {
                        return loginWidget;
                    }

                }
                return MitaDexApplication.MitaDex.CurrentView.Items.FirstOrDefault(
                    i => Equals(Guid.Parse(i.WidgetId), WidgetId.MultiUseApplicationApplication));
            }
        }

        private string ActiveApiUrl
        {
            get
            {
                // The result is the API base URL, then DataManager.svc/itemId/, then the comments
                // service path. The delete executor appends one more segment to it.
                return $"{string.Format("{0}DataManager.svc/itemId/", MitaDexApplication.MitaDex.ApiUrl)}{CmsNames.CommentsServicePath}";
            }
        }

        private void ShowActionStatus(string message)
        {
            MitaDexApplication.Dialogs.Current.ShowAlert(string.Empty, message, new[] { Resources.Vulcan_Core_Vulcan_OK }, null, false);
        }

        public override WidgetInstance ApplicationItem
        {
            get => base.ApplicationItem;

            // Each assigned instance has paging switched off and its limit and offset control
            // names cleared before it is stored. GetData later sets the offset name again from
            // configuration.
            set
            {
                value["CMS__AllowPaging"] = false.ToString();
                value["Paging__LimitControlName"] = string.Empty;
                value["Paging__OffsetControlName"] = string.Empty;
                base.ApplicationItem = value;
            }
        }

        /// <summary>
        /// A comment counts as the user's own only when a user is present and the comment's account
        /// id parses as a Guid equal to the user's AccountId. DoTask assigns this method to
        /// CanDeleteItem.
        /// </summary>
        protected bool IsMyOwnComment(CMSListContent content)
        {
            var applicationUser = MitaDexApplication.MitaDex.CurrentView.ApplicationUserInstance;
            if (applicationUser == null)
            {
                return false;
            }
            if (!Guid.TryParse($"{content[CmsNames.AccountId]}", out var accountId))
            {
                return false;
            }

            if (Equals(applicationUser.AccountId, accountId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only when credentials could be set on the delete executor, and identifies the row
        /// by its CMS_OC_Id. The handler is removed before it is added, so repeated deletes never
        /// stack subscriptions.
        /// </summary>
        protected void OnMayDelete(CMSListContent content)
        {
            if (this.SetCredentialsOnRPCProvider(this.m_deleteProvider))
            {
                this.m_deleteProvider.SetParameterValue("CMS_OC_Id", $"{content["CMS_OC_Id"]}");
                m_deleteProvider.ExecutedAsync -= this.DeleteDataPoviderExecuted;
                m_deleteProvider.ExecutedAsync += this.DeleteDataPoviderExecuted;
                var action = m_deleteProvider.Execute();

            }
        }

        private void DeleteDataPoviderBeforeExecute(object sender, BeforeRPCExecuteEventArgs e)
        {
        }

        /// <summary>
        /// Detaches itself and then reruns the get executor so the list reflects the deletion.
        /// </summary>
        private void DeleteDataPoviderExecuted(object sender, RPCServiceExecutedEventArgs e)
        {
            m_deleteProvider.BeforeExecuteAsync -= DeleteDataPoviderBeforeExecute;
            m_deleteProvider.ExecutedAsync -= DeleteDataPoviderExecuted;
            var action = m_getProvider.Execute();
        }

        protected override bool GetData()
        {
            // Runs on each fetch, after the ApplicationItem setter has cleared this name.
            ApplicationItem["Paging__OffsetControlName"] = QGIConfig.GetString("CommentProviderDataTableId");
            return base.GetData();
        }
        protected override void DoTask()
        {
            // Both delete hooks are set before base.DoTask runs further down.
            this.CanDeleteItem = IsMyOwnComment;
            this.DeleteItemAction = OnMayDelete;
            Logger.Verbose(MultiUsePelvedorWidgetInstance?.ParentId.ToString());
            DoTaskConn = Resources.Vulcan_CMS_MultiUseActiveId;
            // All three executors depend on this instance, because
            // SetGetCredentialsAdditionalParameter reads its user data collection id.
            if (MultiUsePelvedorWidgetInstance != null)
            {
                this.CreateGetProvider();
                CreateSaveProvider();
                CreateDeleteProvider();
            }
            else
            {
                Logger.Log("No active multi-use application found");
            }
            // Fills in a default parameter value only when none is configured.
            if (string.IsNullOrEmpty(ApplicationItem[CmsNames.ParameterValue]))
            {
                ApplicationItem[CmsNames.ParameterValue] = "BEMAX";
            }

            base.DoTask();
            // The save button is looked up only after base.DoTask. If the script has no
            // btnSaveComment, saving stays unwired.
            if (ScriptFactory != null)
            {
                m_saveButton = ScriptFactory.GetScriptObjectWithCastTo<DWButton>("btnSaveComment");
                if (m_saveButton != null)
                {
                    m_saveButton.Click += OnSaveCommentClick;
                }
            }
        }

        /// <summary>
        /// Returns true only when a user with a non-empty AccountId and a CMS_ValidationToken entry
        /// exists, and apiKey becomes the AccountId text. With no user or an empty id, the login
        /// dialog is opened on a background task and false is returned, so the caller sends
        /// nothing.
        /// </summary>
        private bool GetToken(out string validationToken,out string apiKey)
        {
            validationToken = null;
            apiKey = null;
            var applicationUser = MitaDexApplication.MitaDex.CurrentView.ApplicationUserInstance;
            if (applicationUser == null || Equals(applicationUser.AccountId, Guid.Empty))
            {
                var login = Task.Run(() => MitaDexApplication.Dialogs.Current.SpawnLoginWidget(PB.AuthorizationLevel.Authorized, true, Resources.Vulcan_Core_Vulcan_Message_Confirm));
                return false;
            }
            if (Equals(applicationUser.AccountId, Guid.Empty))
            {
                return false;
            }
            apiKey = applicationUser.AccountId.ToString();
            if (applicationUser.Tokens == null)
            {
                Logger.Log("Something went wrong, we don't have tokens..");
                return false;
            }
            if (!applicationUser.Tokens.TryGetValue("CMS_ValidationToken", out validationToken))
            {
                Logger.Log("We don't have a validation token for the CMS_ValidationToken");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the token as the request token and the account id as the parameter value. On
        /// false the executor is left untouched.
        /// </summary>
        private bool SetCredentialsOnRPCProvider(RPCDataProviderExecutor rpcDataProviderExecutor)
        {
            if (rpcDataProviderExecutor == null)
            {
                return false;
            }
            if (this.GetToken(out var token, out var parameterValue))
            {
            
                rpcDataProviderExecutor.SetParameterValue(CmsNames.RequestToken, token);
                rpcDataProviderExecutor.SetParameterValue(CmsNames.ParameterValue, parameterValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The steps run in this order: credentials, category check, handler wiring, disabling the
        /// button, execute. A missing or empty CommentCategoryId shows an alert and returns, with
        /// credentials already set but no request sent.
        /// </summary>
        private void OnSaveCommentClick(object sender, EventArgs e)
        {
            if (SetCredentialsOnRPCProvider(m_postProvider))
            {
                string commentCatagoryId = null;
                if (ScriptFactory.Variables.ContainsKey("CommentCategoryId"))
                {
                    commentCatagoryId = ScriptFactory.Variables["CommentCategoryId"].Value;
                }
                if (string.IsNullOrEmpty(commentCatagoryId))
                {
                    ShowActionStatus("Please choose a category before saving your comment");
                    return;
                }
                m_postProvider.SetParameterValue("CMS_CCH_CommentCategoridId", commentCatagoryId);
                m_postProvider.ExecutedAsync -= OnPostDataProviderExecuted;
                m_postProvider.ExecutedAsync += OnPostDataProviderExecuted;
                m_postProvider.BeforeExecuteAsync -= OnBeforeSavePostDataProvider;
                m_postProvider.BeforeExecuteAsync += OnBeforeSavePostDataProvider;
                (ScriptFactory.Variables["btnSaveComment"] as ButtonProxy).Enabled = false;
                var action = m_postProvider.Execute();
            }

        }

        /// <summary>
        /// Fires once per post because it detaches itself. The button change is passed through
        /// Device.InvokeOnMainThread.
        /// </summary>
        private void OnBeforeSavePostDataProvider(object sender, BeforeRPCExecuteEventArgs e)
        {
            m_postProvider.BeforeExecuteAsync -= OnBeforeSavePostDataProvider;
            Device.InvokeOnMainThread(AfterSaveCommentBeforeInvoke);
        }

        /// <summary>
        /// Also detaches itself, so each click gets exactly one completion callback.
        /// </summary>
        private void OnPostDataProviderExecuted(object sender, RPCServiceExecutedEventArgs e)
        {
            m_postProvider.ExecutedAsync -= OnPostDataProviderExecuted;
            Device.InvokeOnMainThread(AfterSaveCommentInvoke);
        }

        private void AfterSaveCommentBeforeInvoke()
        {
            (ScriptFactory.Variables["btnSaveComment"] as ButtonProxy).Enabled = true;
        }

        /// <summary>
        /// Clears the comment body, re-enables the button, confirms the save, then reloads the list
        /// through the get executor.
        /// </summary>
        private void AfterSaveCommentInvoke()
        {
            ScriptFactory.Variables["CommentBody"].Value = string.Empty;
            (ScriptFactory.Variables["btnSaveComment"] as ButtonProxy).Enabled = true;
            ShowActionStatus("Successfully saved your comment");
            var action = m_getProvider.Execute();
        }

        /// <summary>
        /// Shared by all three executors. It sets the data collection id from the multi-use widget,
        /// the application id from this item's ParentId, and a language group name. The translated
        /// group name is used only when the cache exists and the item has a language id. Otherwise
        /// the core group name is set and the log line is written, even when only the language id
        /// is missing.
        /// </summary>
        private void SetGetCredentialsAdditionalParameter(RPCDataProviderExecutor rpcDataProviderExecutor)
        {
            rpcDataProviderExecutor.SetParameterValue("CMS_DC_DataCollectionId", (PB.DataCollectionId)DataRowUtility.ConvertToInt(MultiUsePelvedorWidgetInstance[CmsNames.UserDataCollectionId]));
            rpcDataProviderExecutor.SetParameterValue("CMS_A_ApplicationId", ApplicationItem.ParentId.ToString());
            var instanceLanguage = ApplicationItem[CmsNames.ContentLanguageId];
            if (TranslatableDataCacheItems != null)
            {
                if (!string.IsNullOrEmpty(instanceLanguage))
                {
                    rpcDataProviderExecutor.SetParameterValue("CMS_CLGN_ContentLanguageGroupName", TranslatableDataCacheItems.GetValue(instanceLanguage));
                    return;
                }
            }
            rpcDataProviderExecutor.SetParameterValue("CMS_CLGN_ContentLanguageGroupName", LanguageGroupCmsNames.CoreName);
            Logger.Log($"Unable to retrieve {nameof(TranslatableDataCacheItems)}");
        }

        protected void CreateGetProvider()
        {
            // Unlike the other two, this passes the item, its caption and the comments data
            // collection id, and uses GET.
            this.m_getProvider = RPCDataProviderExecutor.TryToCreate(ApplicationItem, ApplicationItem.Caption, ActiveApiUrl, CmsNames.RPCGetComments, ProviderMethodScope, DataRowUtility.ConvertToGuid(CmsNames.CommentsDataCollectionId), PB.DataProviderMethod.GET);
            if (m_getProvider == null)
            {
                Logger.Log("Unable to construct get provider");
                return;
            }
            SetGetCredentialsAdditionalParameter(m_getProvider);
        }

        protected void CreateSaveProvider()
        {
            this.m_postProvider = RPCDataProviderExecutor.TryToCreate("Save Provider", ActiveApiUrl, CmsNames.RPCAddComment, ProviderMethodScope, PB.DataProviderMethod.POST);
            if (m_postProvider == null)
            {
                Logger.Log("Unable to construct save provider");
                return;
            }
            SetGetCredentialsAdditionalParameter(m_postProvider);
        }

        protected void CreateDeleteProvider()
        {
            // Targets the service URL plus the delete-translation segment, using the DELETE
            // method.
            this.m_deleteProvider = RPCDataProviderExecutor.TryToCreate(CmsNames.DeleteProviderName, string.Concat(ActiveApiUrl, CmsNames.RPCDeleteTranslation), CmsNames.RPCAddComment, ProviderMethodScope, PB.DataProviderMethod.DELETE);
            if (m_deleteProvider == null)
            {
                Logger.Log("Unable to construct delete provider");
                return;
            }
            SetGetCredentialsAdditionalParameter(m_deleteProvider);
        }
    }
}
