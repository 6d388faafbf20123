/*
 * Drives a comments view for one application item. When a logical container is found, IAN builds
 * three data providers against one comment API URL: a GET list provider, a POST insert provider
 * and a DELETE provider, each themed by ApplyTheme. The submit button posts the text of the
 * "webview_comment" field through the insert provider after SetCommentParameters has attached the
 * user's token and account id. On success the field is cleared and the list provider runs again.
 * Deletion goes through delegates handed to the base class, is allowed only for reactions the
 * current user wrote, and also ends by reloading the list.
 */
namespace A
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;

	using Pelvedor.Scripting;

	[CN("Comments")]
	[CN("CommentProvider")]
	sealed class CGN : NZN
	{
		/// <summary>
		/// These three providers are assigned only by the Create methods, which IAN calls when
		/// LogicalContainer is non-null; otherwise they stay null.
		/// </summary>
		NTN insertProvider;
		NTN commentsProvider;
		NTN deleteProvider;

		/// <summary>
		/// Fetched by name after base.IAN has run; its click starts the insert flow.
		/// </summary>
		Pelvedor.DWButton submitButton;

		public CGN ()
		{}

		/// <summary>
		/// Constructor form Xamarin.Android uses to wrap an existing Java object; it only forwards
		/// to the base.
		/// </summary>
		public CGN (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{}

        /// <summary>
        /// Recomputed on every read. It first tries a GUID stored on ApplicationItem and returns
        /// the item with that Id. If the value does not parse or matches nothing, it falls back to
        /// the first item whose WidgetId equals the comment provider widget. The fallback uses
        /// Guid.Parse, so a WidgetId that is not a GUID makes the lookup throw.
        /// </summary>
        GPL LogicalContainer
        {
            get
            {
                if(Guid.TryParse(ApplicationItem[OJK.N(261819)], out Guid containerId))
                {
                    GPL container = UBL.MitaDex.QN.Items.FirstOrDefault(lc => object.Equals(lc.Id, containerId));

                    if (container != null) return container;
                }

                return UBL.MitaDex.QN.Items.FirstOrDefault(lc => object.Equals(Guid.Parse(lc.WidgetId), Pelvedor.Environment.Widgets.CommentProvider));
            }
        }

        /// <summary>
        /// Built from the global API base on each read; the delete provider appends a further
        /// suffix to it.
        /// </summary>
        string CommentApiUrl
        {
            get
            {
                return string.Format(OJK.N(261854), UBL.MitaDex.ApiUrl) + OJK.N(261881);
            }
        }

        /// <summary>
        /// Shows an alert with an empty title and a single button whose label is read from AK.J.
        /// </summary>
        void ShowMessage(string message)
        {
            Pelvedor.AppData.Services.IUIService.ShowAlertMessage(string.Empty, message, new string[] { AK.J[OJK.N(25629)] }, null, false);
        }

        public override GPL ApplicationItem
        {
            get
            {
                return base.ApplicationItem;
            }
            // Each item assigned here has three entries reset first, a false flag and two empty
            // strings, whatever the item held before. The item passed in is itself modified.
            set
            {
                value[OJK.N(261956)] = bool.FalseString;
                value[OJK.N(250935)] = string.Empty;
                value[OJK.N(251142)] = string.Empty;

                base.ApplicationItem = value;
            }
        }

        /// <summary>
        /// Returns true only when a user exists and the reaction's writer field parses to a GUID
        /// equal to that user's AccountId. A missing user or an unparsable writer id yields false.
        /// </summary>
        protected bool CanDeleteReaction (Pelvedor.CMSListContent reaction)
        {
            Pelvedor.DataModel.ApplicationUser user = UBL.MitaDex.QN.ApplicationUserInstance;

            if(user == null)
            {
                return false;
            }

            if(!Guid.TryParse(BN.aeo(reaction[OJK.N(82232)]), out Guid writerId)) return false;

            if(object.Equals(user.AccountId, writerId))
            {
                /**
                  * Current user is also the 
                  * writer of the comment.
                 **/

                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing unless SetCommentParameters could attach credentials. The completion
        /// handler is removed before it is added, so repeated deletes leave a single subscription.
        /// </summary>
        protected void DeleteReaction (Pelvedor.CMSListContent reaction)
        {
            if (SetCommentParameters(deleteProvider))      
            {
                deleteProvider.SetParameterValue("commentid", BN.aeo(reaction["commentid"]));
                
                deleteProvider.GF -= new EventHandler<CFN>(this.OnDeleteCompleted);
                deleteProvider.GF += new EventHandler<CFN>(this.OnDeleteCompleted);

                deleteProvider.Execute();
            }
        }

        void OnDeleteFailed (object sender, WFN e)
        {
        }

        /// <summary>
        /// Detaches itself, then reruns the list provider so the view reloads without the deleted
        /// comment.
        /// </summary>
        void OnDeleteCompleted (object sender, CFN e)
        {
            deleteProvider.GF -= new EventHandler<CFN>(this.OnDeleteCompleted);
            deleteProvider.UF -= new EventHandler<WFN>(this.OnDeleteFailed);

            commentsProvider.Execute();
        }

        /// <summary>
        /// Stores a value on ApplicationItem before the base logic runs.
        /// </summary>
        protected override bool DAN()
        {
            ApplicationItem[OJK.N(251142)] = RIL.anf(OJK.N(262014));

            return base.DAN();
        }
        protected override void IAN()
        {
            // Hooks CanDeleteReaction and DeleteReaction into the base class through these
            // delegate fields before base.IAN runs.
            this.RYL = new Func<Pelvedor.CMSListContent, bool>(this.CanDeleteReaction); 
            this.CYL = new Action<Pelvedor.CMSListContent>(this.DeleteReaction);

            // LogicalContainer is logged here only when a container exists.
            if (LogicalContainer != null) YK.V(LogicalContainer.OT.ToString());
            base.YIN = AK.J[OJK.N(262123)];

            // Without a container no provider is created, and an error is logged instead.
            if (LogicalContainer != null)
            {
                CreateCommentsProvider();
                CreateInsertProvider();
                CreateDeleteProvider();
            }
            else
            {
                YK.QL(OJK.N(262168));
            }

            // Supplies a default item description only when none is configured, and does so before
            // base.IAN runs.
            if (string.IsNullOrEmpty(ApplicationItem["Items"]))
            {
                ApplicationItem["Items"] = "Comments[request=[default=true];id=commentid]";
            }

            base.IAN();

            if (this.GPL != null)
            {
                // If no button with this name exists, the click handler is not attached.
                submitButton = this.GPL.QL<Pelvedor.DWButton>(OJK.N(262467));

                if (submitButton != null)
                {
                    submitButton.KHL += new EventHandler(this.OnButtonClick);
                }
            }
        }

        /// <summary>
        /// Both out values are null on any false result. With no user or an empty AccountId, it
        /// starts a role check on a background task without awaiting it and returns false at once.
        /// Success needs a non-empty AccountId and a token stored under the "app" key.
        /// </summary>
        private bool IsRegistered(out string token, out string accountId)
        {
            token = null; accountId = null;

            Pelvedor.DataModel.ApplicationUser user = UBL.MitaDex.QN.ApplicationUserInstance;
            if(user == null || object.Equals(user.AccountId, Guid.Empty))
            {
                Task.Run(() => Pelvedor.AppData.Services.IApplicationUserAccountService.IsInRole(Pelvedor.Environment.AuthorizationLevel.Authorized, true, "100-2545"));
                return false;
            }

            if(object.Equals(user.AccountId, Guid.Empty))
            {
                return false;
            }

            accountId = user.AccountId.ToString();

            if (user.Tokens == null)
            {
                YK.QL("Pelvedor_Comment_No_Tokens");
                return false;
            }

            else if(!user.Tokens.TryGetValue("app", out token))
            {
                YK.QL("Pelvedor_Comment_No_Tokens_App");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Attaches the token and account id to the given provider. When the user is not
        /// registered, the provider is left untouched and false is returned.
        /// </summary>
        private bool SetCommentParameters (NTN provider)
        {
            if(IsRegistered(out string token, out string accountId))
            {
                provider.SetParameterValue(OJK.N(262673), token);
                provider.SetParameterValue(OJK.N(262702), accountId);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Nothing happens unless credentials could be attached. An empty comment shows a message
        /// and stops before any handler is wired. The button is disabled just before Execute, and
        /// OnInsertFailed or OnCommentInserted turns it back on.
        /// </summary>
        void OnButtonClick (object sender, EventArgs e)
        {
            if (SetCommentParameters(insertProvider))
            {
                string comment = null;
                if(this.GPL.V.ContainsKey("webview_comment"))
                {
                    comment = this.GPL.V["webview_comment"].Value;
                }


                if(string.IsNullOrEmpty(comment)) 
                {
                    this.ShowMessage(AK.J[OJK.N(262742)]);
                    return;
                }

                insertProvider.SetParameterValue("commentText", comment);

                // Removing and then adding each handler keeps exactly one subscription, however
                // many times the button is clicked.
                insertProvider.UF -= new EventHandler<WFN>(this.OnInsertFailed);
                insertProvider.UF += new EventHandler<WFN>(this.OnInsertFailed);
                insertProvider.GF -= new EventHandler<CFN>(this.OnInsertCompleted);
                insertProvider.GF += new EventHandler<CFN>(this.OnInsertCompleted);

                ((object)this.GPL.V[OJK.N(262467)] as ButtonProxy).Enabled = false;

                insertProvider.Execute();
            }
        }

        /// <summary>
        /// Only the failure handler is detached here; the completion handler stays attached until
        /// the next click removes and re-adds it. The button is re-enabled by passing EnableButton
        /// to BX.IL.
        /// </summary>
        void OnInsertFailed (object sender, WFN e)
        {
            insertProvider.UF -= new EventHandler<WFN>(this.OnInsertFailed);

            BX.IL(new Action(this.EnableButton));
        }

        void OnInsertCompleted (object sender, CFN e)
        {
            insertProvider.GF -= new EventHandler<CFN>(this.OnInsertCompleted);

            BX.IL(new Action(this.OnCommentInserted));
        }

        /// <summary>
        /// Sets three parameters: themeContent, converted from the container's ThemeContent; a
        /// value taken from ApplicationItem; and themeColor. The color comes from YIN, keyed by the
        /// item's identifier. If YIN is null or the identifier is empty, the color falls back to
        /// "#FF0000" and the fallback is logged. For example, an item with no identifier always
        /// gets "#FF0000".
        /// </summary>
        void ApplyTheme (NTN provider)
        {
            provider.SetParameterValue("themeContent", (MJ.NF) BN.aen(LogicalContainer["ThemeContent"]));
            
            provider.SetParameterValue(OJK.N(185227), ApplicationItem.OT.ToString());
            
            string itemIdentifier = ApplicationItem[OJK.N(262873)];

            if (((OO)this).YIN != null)
            {
                if (!string.IsNullOrEmpty(itemIdentifier))
                {
                    provider.SetParameterValue("themeColor", ((OO)this).YIN.GetValue(itemIdentifier));
                    return;
                }
            }

            provider.SetParameterValue("themeColor", "#FF0000");

            YK.QL("Pelvedor_Comment_Theme_Theme_Response_Become_Null");
        }

        /// <summary>
        /// Creates a GET provider bound to ApplicationItem and its caption. A null result is logged
        /// and theming is skipped.
        /// </summary>
        protected void CreateCommentsProvider ()
        {
            this.commentsProvider = NTN.OT(
                                    this.ApplicationItem,
                                    this.ApplicationItem.Caption,
                                    
                                    this.CommentApiUrl,

                                    OJK.N(263000),
                                    
                                    "?request=(default=true)",

                                    BN.ael(OJK.N(263240)),

                                    Pelvedor.Environment.DataProviderMethod.GET
                                );

            if (commentsProvider == null)
            {
                YK.QL("Pelvedor_Comment_No_CommentHost");
                return;
            }

            ApplyTheme(this.commentsProvider);
        }

        protected void CreateInsertProvider ()
        {
            // Creates the POST provider that OnButtonClick uses. Credentials and comment text are
            // added on each click, not here.
            this.insertProvider = NTN.OT(
                                            OJK.N(263378), 
                                            this.CommentApiUrl, 
                                            "SignUpComment", 
                                            "?request=(default=true)", 
                                            Pelvedor.Environment.DataProviderMethod.POST
                                      );

            if (insertProvider == null)
            {
                YK.QL("Pelvedor_Comment_No_Commentinsert");
                return;
            }

            ApplyTheme(this.insertProvider);
        }
        protected void CreateDeleteProvider ()
        {
            // Creates a DELETE provider on the comment URL plus an extra suffix. DeleteReaction
            // sets the comment id on each call.
            this.deleteProvider = NTN.OT(
                                OJK.N(256837), 
                                this.CommentApiUrl + OJK.N(263573),
                                "SignUpComment", 
                                "?request=(default=true)", 
                                Pelvedor.Environment.DataProviderMethod.DELETE
                            );

            if (deleteProvider == null)
            {
                YK.QL("Pelvedor_Comment_CommentDelete");
                return;
            }

            ApplyTheme(this.deleteProvider);
        }

        /// <summary>
        /// Passed to BX.IL by OnInsertFailed after a failed insert.
        /// </summary>
        void EnableButton ()
        {
            ((object)this.GPL.V[OJK.N(262467)] as ButtonProxy).Enabled = true;
        }

        /// <summary>
        /// Runs after a successful insert. It clears the typed text, re-enables the button, shows a
        /// confirmation and reloads the list so the new comment appears.
        /// </summary>
        void OnCommentInserted ()
        {
            this.GPL.V["webview_comment"].Value = string.Empty;

            ((object)this.GPL.V[OJK.N(262467)] as ButtonProxy).Enabled = true;
            
            this.ShowMessage(AK.J[OJK.N(263669)]);

            commentsProvider.Execute();
        }

        #pragma warning disable

        LC containerInstance;
    }
}
