using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Android.Graphics.Drawables;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Droid.Library;
using Pelvedor.Droid.Library.Controls.Views;

using Newtonsoft.Json.Linq;

using Pelvedor.DataModel;
using System.Data;
using Pelvedor.IoC;

namespace A
{
	///<description>
	///Messages panel.
	///</description>	
	[PanelType("Messages")]
	internal sealed class MessagesPanel:
		ListPanel<Pelvedor.CMSListContent>
	{
		private const string CellTemplate = @"<container direction=""vertical"" margin=""8"">
   <label field=""message"" height=""wrap_content"" width=""fill_parent"" bold=""true"" margin=""2"" />
   <label value=""AM:FormatDateTimeLocal([{data:SendDate}])"" height=""wrap_content"" width=""fill_parent"" margin=""2"" />
</container>";

        ActionBarButton addButton;
        Android.Views.View addButtonView;

        Pelvedor.DataModel.ApplicationUser user;

        PanelDefinition addMessagePanel;

		///<summary>
		///Initializes the type instance and sets default configuration.
		///</summary>
		public
		MessagesPanel()
		{
			//Load Arguments
			PanelKey = StringTable.Get(201766);
        }

		///<summary>
		/// Default constructor.
		///</summary>
		///<remarks>
		///Do not add any initialization to constructors - this will interfere with Mono Android's type
		///wire-up functionality! Use Initialize() instead.
		///</remarks>
		public
		MessagesPanel(nint handle, JniHandleOwnership transfer)
			: base( handle, transfer )
		{
		}

        /// <summary>
        /// Chooses the layout according to the user's authorization level.
        /// </summary>
        protected override void OnConfigure() {
            // The base configuration runs first, so this layout choice overrides any layout it
            // sets.
            base.OnConfigure();
            string layout;
            // Users below the Boss level get the plain layout; only Boss users get the other one.
            if (!this.CurrentUser.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                layout = SharedStrings.Values[StringTable.Get(201214)];
            } else {
                layout = SharedStrings.Values[StringTable.Get(201301)];
            }
            this.LayoutMode = layout;
        }

        protected override void OnSetupListView() {
            // Long clicks must be enabled before the base sets up the list, or the delete handler
            // below never fires.
            this.LongClickEnabled = true;
            base.OnSetupListView();
        }

        #region AttachToLogicalParent() and DetachFromLogicalParent()

        /// <summary>
        /// Initialize() triggered event.
        /// </summary>
        async protected override void OnInitialize() {
            //Events
            base.OnInitialize();
            // Every group key sorts the same here; the actual group order comes from
            // GetGroupsFromList.
            this.OrderGroupsBy = (group) => string.Empty;
            this.InitializeAdapter();
            // The raw result is cast to a list; a result of any other type becomes null.
            this.SetResultConverter<object>( (result) => result as List<CMSListContent>, true );

            // The user is reloaded because InitializeAdapter ran earlier with the cached user and
            // may have missed a role change.
            Pelvedor.DataModel.ApplicationUser auth = await this.CurrentUser.ReloadAsync();
            if (auth != null) {
                
                this.user = auth;
                if (this.user.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                    this.addButton = new ActionBarButton(() => this.OnAddMessageClicked(null, null), 17301584);
                    // The button is added here only if the panel is already on screen; otherwise
                    // OnAttachedToLogicalParent adds it.
                    if (this.IsShown)
                        this.addButtonView = Pelvedor.AndroidExtensions.AddPadding(this.AMActionBar.AddAction(this.addButton, true, GravityFlags.CenterVertical), Pelvedor.AndroidExtensions.CalculateAndroidValue(28), Pelvedor.AndroidExtensions.CalculateAndroidValue(28));
                }
            }
        }

        /// <summary>
        /// AttachToLogicalParent() triggered event.
        /// </summary>
        public override void OnAttachedToLogicalParent () {
            base.OnAttachedToLogicalParent();
            if (this.addButton != null)
                this.addButtonView = Pelvedor.AndroidExtensions.AddPadding(this.AMActionBar.AddAction(this.addButton, true, GravityFlags.CenterVertical), Pelvedor.AndroidExtensions.CalculateAndroidValue(28), Pelvedor.AndroidExtensions.CalculateAndroidValue(28));
        }

		/// <summary>
		/// DetachFromLogicalParent() triggered event.
		/// </summary>
        public override void OnDetachedFromLogicalParent() {
			base.OnDetachedFromLogicalParent();

            // Removing the button on detach balances the add on attach, so repeated attaches do
            // not stack duplicate buttons.
            if (this.addButton != null)
                    this.AMActionBar.RemoveButton(this.addButton);
		}

		#endregion

		/// <summary>
		/// OnResume() triggered event.
		/// </summary>
		public override void OnResume() {
			base.OnResume();
			// Coming back, for example after the add-message form, reloads the list so new
			// messages appear.
			if (this.RootPanel != null) {
                this.RootPanel.Refresh(true);
            }
		}

		/// <summary>
		/// Asks an administrator to confirm the deletion of the long-clicked message.
		/// </summary>
		/// <param name="cell">The cell that was long-clicked.</param>
        protected override void OnAdapterViewLongClick(ListCell<CMSListContent> cell) {
            base.OnAdapterViewLongClick(cell);
			// Non-Boss users get no feedback on a long click.
			if (this.CurrentUser.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                Action<int> onAnswer = async (answer) => {
                    // Answer 0 is the first button in the array passed to ShowDialog.
                    if (answer == 0) {
                        this.ShowActivityIndicator(null);
                        await this.OnDeletePushMessage(cell.DataObject);
                        this.HideActivityIndicator();
                        // A resync follows every confirmed delete, even a failed one, so the list
                        // shows the server state.
                        this.Resync();
                    }
                };
                App.Current.DataProvider.ShowDialog(
                    SharedStrings.Values[StringTable.Get(201380)],
                    SharedStrings.Values[StringTable.Get(201405)],
                    new[] { SharedStrings.Values[StringTable.Get(176381)], SharedStrings.Values[StringTable.Get(176376)] },
                    onAnswer,
                    false);
			}
		}

        protected Pelvedor.DataModel.ApplicationUser CurrentUser {
            get {
                // The user is cached after the first read; OnInitialize replaces it with the
                // reloaded instance.
                if (this.user == null) {
                    AuthenticationProvider authProvider = ServiceLocator.Current.Resolve<AuthenticationProvider>();
                    this.user = authProvider.State.ApplicationUserInstance;
                }
                return this.user;
            }
        }

        /// <summary>
        /// Sorts the groups list by date
        /// </summary>
        protected override IEnumerable<IGrouping<string, CMSListContent>> GetGroupsFromList(IList<CMSListContent> result) {
            // The key is a bool and true sorts above false, so the group holding future messages
            // comes first. Only each group's first item is checked.
            return  (  base.GetGroupsFromList(result)  ) .OrderByDescending (  ( arg ) =>  ( A.Converters.ToDateTimeOffset ( arg.First ()  . GetValue (  StringTable.Get ( 201496) ) ) )  >  (System.DateTimeOffset   .   Now )  ) ;
        }

		/// <summary>
		/// Sets the sort order of the list. For administrators it also
        /// groups future messages apart from the sent ones.
		/// </summary>
		protected void InitializeAdapter() {
            //if the user is administrator, future messages (the date of publication is in the future) are grouped apart
            if (this.CurrentUser.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                // Only Boss users see a separate group for scheduled messages.
                this.GroupByExpression = (element) => this.SortMessagesToFuture ( element );
            }
            // Newest publish date first, inside each group.
            this.SortBy(
                // Sorted by publish date
                new SortDescriptor<CMSListContent>( SortDirection.Descending, (element) => ( A.Converters.ToSortableDate ( element.GetValue ( StringTable.Get( 201496) ))  ) )
            );
        }

        // returns the group key of a future message, or the group key of a sent one
		private string SortMessagesToFuture(CMSListContent element)
		{
            // Null elements go into the group with the empty key.
            if (element == null)
                return string.Empty;

            var Date = A.Converters.ToDateTimeOffset (  element.GetValue ( StringTable.Get ( 201496) )  );
			// future message?
            if (  Date  >  (  System.DateTimeOffset   .   Now  )  )
                return SharedStrings.Values[ StringTable.Get ( 201513 ) ];
            else
                return SharedStrings.Values[ StringTable.Get ( 201532 ) ];
            
		}

		/// <summary>
		/// Handles the click on the add message button.
		/// </summary>
        protected void OnAddMessageClicked(object sender, EventArgs e) {
            this.ShowAddMessagePanel();
        }

		/// <summary>
		/// Determine if it's a future messages.
		/// </summary>
        protected bool IsFuture ( CMSListContent content  ) {
            if (this.CurrentUser.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                var Date = A.Converters.ToDateTimeOffset  ( content .GetValue ( StringTable.Get ( 201496) )  );
                return (Date > DateTimeOffset.Now);
            }
            return false;
		}

		/// <summary>
		/// Delete the selected message
		/// </summary>
        protected Task<bool> OnDeletePushMessage(CMSListContent element)
		{
            return Task.Run( () => {
                if (!this.CurrentUser.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                    // This role check repeats the UI one, so the delete is refused even when
                    // called from somewhere else.
                    ErrorReport.Create ( StringTable.Get ( 590667 ), new object[0] );
                    return false;
                }
                try {
                    var service = App.Current.DataProvider;
                    var currentUser = App.MitaDex.CurrentUser;
                    // A null result means the delete failed; the dialog lets the user retry.
                    var ds = service.DeletePushMessage (currentUser.Id, element.Id);
                    if (ds == null) {
                        service.ShowDialog(
                            SharedStrings.Values[StringTable.Get(160978)],
                            SharedStrings.Values[StringTable.Get(590764)],
                            new[] { StringTable.Get(191774), StringTable.Get(590589) },
                            (answer) => {
                                // Answer 1 is the second button. A retry starts a new background
                                // delete and does not wait for it.
                                if (answer == 1)
                                    this.OnDeletePushMessage(element);
                            },
                            false);
                        return false;
                    }
                    if( this.RootPanel != null )
                        this.RootPanel.Refresh(true);
                    return true;
                }
                catch {
                }
                // Any exception is swallowed and reported to the caller only as false.
                return false;
            });
		}

		/// <summary>
		/// Reports a missing permission when the user may not delete messages.
		/// </summary>
        protected void VerifyDeletePermission(CMSListContent element)
        {
            if (!this.CurrentUser.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                ErrorReport.Create ( StringTable.Get ( 201551 ), new object[0] );
            }
        }

		/// <summary>
		/// Opens the panel for adding a new message.
		/// </summary>
		protected void ShowAddMessagePanel()
		{
            if (!this.CurrentUser.IfRole(UserRoles.AuthorizationLevel.Boss)) {
                ErrorReport.Create ( StringTable.Get ( 201644 ), new object[0] );
                return;
            }
            
            // The form panel is created once and reused on every later open.
            if (this.addMessagePanel == null) {
                this.addMessagePanel = ApplicationItem.CreatePanelItem(StringTable.Get(201751), typeof(WebViewPanel), new KeyValuePair<string, string>[0]);
                this.addMessagePanel.Arguments[StringTable.Get(183434)] = true;
            }
            this.OpenPanel(this.addMessagePanel, true);
		}
	}
}
