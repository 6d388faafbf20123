 /*
  * Shows push messages, newest send date first. For users at the Boss authorization level it also
  * groups messages into "Scheduled" (send date in the future) and "Delivered", with the scheduled
  * group first. Boss users also get a compose action in the action bar and can delete a message by
  * long-pressing it and confirming. Other users see the same sorted list without that grouping.
  * Until OnWidgetStart's asynchronous reload returns a user, CurrentUser falls back to the
  * application's cached user instance, and that fallback is what Initialize and
  * SetupDataExpressions see. Compose opens a child item hosting MNGSendPushMessageController,
  * created once and reused, with "ReturnOnCompletion" set so that controller returns here after a
  * successful send.
  */
 using Android.Views;
 using Android.Widget;
using Pelvedor.Services;
using Pelvedor;
using Pelvedor.DataModel;
using Environment = Pelvedor.Environment; 
 using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Pelvedor.Controls.ActionBar;
using MitaDex;

namespace Pelvedor.Widgets
{
    [Widget("Messages")]
    class MSGController : TemplateBaseList<CMSListContent>
    {
        const string ItemTemplate = "<container direction=\"vertical\" margin=\"8\">" +
                                        "   <label field=\"message\" height=\"wrap_content\" width=\"fill_parent\" bold=\"true\" margin=\"2\" />" +
                                        "   <label value=\"AM:FormatDateTimeLocal([{data:SendDate}])\" height=\"wrap_content\" width=\"fill_parent\" margin=\"2\" />" +
                                        "</container>";

        private DelegateAction btnComposeAction;
        private View btnComposeMessage;
        private ApplicationUser applicationUserInstance;
        /// <summary>
        /// Created on the first compose request and kept, so later requests show the same child
        /// item.
        /// </summary>
        private ApplicationItem composeApplicationItem;

        public MSGController ()
        {
            Template = ItemTemplate;
        }

        public MSGController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base (ptr, owner)
        {
        }
        
        protected override void Initialize()
        {
            base.Initialize();            
            
            // Chosen from the fallback user when Initialize runs before the reload in
            // OnWidgetStart.
            EmptyText = CurrentUser.IsInRole(Environment.AuthorizationLevel.Boss) ?
                L.S["You haven't sent any push messages yet."] : L.S["You haven't received any push messages yet."];
        }
        
        protected override void Init()
        {
            // Turns on long clicks, which ItemLongClick handles for deletion.
            LongClickEnabled = true;
            base.Init ();
        }

        /// <summary>
        /// Because this is async void, everything after the await runs once ReloadAsync completes.
        /// The list is set up first, and the compose action appears later. A null reload keeps the
        /// cached user and adds no action.
        /// </summary>
        protected override async void OnWidgetStart()
        {
            base.OnWidgetStart();

            // Every group gets the same ordering key here; the scheduled-first order comes from
            // ApplyGroupBy.
            this.OrderGroupsBy = (item) => string.Empty; 

            SetupDataExpressions();

            // The loaded result is cast with as, so any value that is not a List<CMSListContent>
            // becomes null.
            AutoAssignDataSource<object>((result) => result as List<CMSListContent>, true);
            
            var user = await CurrentUser.ReloadAsync();
            if (user != null)
            {
                applicationUserInstance = user;

                if (applicationUserInstance.IsInRole(Environment.AuthorizationLevel.Boss))
                {
                    
                    
                    btnComposeAction = new DelegateAction (
                        () => {
                            HandleComposeButtonClicked (null, null);
                        }, 17301584);
            
                    // When the widget is already visible the action is added now, since OnShow may
                    // have run before btnComposeAction existed.
                    if (IsShown) {
                    
                        btnComposeMessage = AMActionBar.AddAction (btnComposeAction).SetSize(28.Ios(), 28.Ios());
                    }
                }
            }
            
        }
        
        public override void OnShow()
        {
            base.OnShow();
            
            if (btnComposeAction != null) {
                btnComposeMessage = AMActionBar.AddAction (btnComposeAction).SetSize(28.Ios(), 28.Ios());
            }
        }
        
        public override void OnHide()
        {
            base.OnHide();
            
            if (btnComposeAction != null) {
                AMActionBar.RemoveAction(btnComposeAction);
            }
        }
        
        public override void OnResume()
        {
            base.OnResume();
            
            if (this.bjl != null) {
                this.bjl.Update(true);
            }
        }
        
        /// <summary>
        /// Only Boss users get the confirmation, and "Yes" is index 0. After DeleteMessage
        /// finishes, the indicator is hidden and the data is rebound, whatever the result.
        /// </summary>
        protected override void ItemLongClick(DWTemplateViewHolder<CMSListContent> view)
        {
            base.ItemLongClick(view);
            
            if (CurrentUser.IsInRole(Environment.AuthorizationLevel.Boss)) {
                AppData.Services.IUIService.ShowAlertMessage(L.S["Are you sure"], L.S["Are you sure you want to delete this message?"], new []{ L.S ["Yes"], L.S ["No"] }, async (int buttonIndex) => {
                    if (buttonIndex == 0) {
                        ShowActivityIndicator(null);
                        await DeleteMessage(view.DataObject);
                        HideActivityIndicator();
                        RebindData();
                    }
                });
            }
        }

		/// <summary>
		/// OrderByDescending on a bool puts true before false. The group whose first message has a
		/// future send date ("Scheduled") therefore comes before "Delivered". This relies on
		/// GroupMessages putting only like messages together.
		/// </summary>
		protected override IEnumerable<IGrouping<string, CMSListContent>> ApplyGroupBy( IList<CMSListContent> result )
		{
            return base.ApplyGroupBy(result).OrderByDescending(group => group.First().GetValue("SendDate").DBDateTimeOffset() > DateTimeOffset.Now);
		}
        
        /// <summary>
        /// Fills itself from the current application's user instance on first read. OnWidgetStart
        /// replaces it with the reloaded user when one comes back.
        /// </summary>
        protected virtual ApplicationUser CurrentUser
        {
            get {
                if (applicationUserInstance == null) {

                    var applicationService = IoC.ServiceLocator.Default.Resolve<Services.IApplicationService>();
                    applicationUserInstance = applicationService.CurrentApplication.ApplicationUserInstance;
                }
                return applicationUserInstance;
            }
        }

        protected virtual void SetupDataExpressions()
        {
            // if the current user IS a boss, show all messages grouped into two groups
            if (CurrentUser.IsInRole(Environment.AuthorizationLevel.Boss)) {
                this.GroupByExpression = GroupMessages;
            }

            // sort the messages
            this.AddSortExpression(new SortExpression<CMSListContent>(SortDirection.Descending, message => message.GetValue("SendDate").DBDateTimeOffsetNull()));
        }

		/// <summary>
		/// A null message gets an empty key. A send date after now gives "Scheduled", and anything
		/// else, including a date equal to now, gives "Delivered".
		/// </summary>
		private string GroupMessages(CMSListContent message)
		{
			if (message == null)
			{
				return string.Empty;
			}

			if (message.GetValue("SendDate").DBDateTimeOffset() > DateTimeOffset.Now)
			{
				return L.S["Scheduled"];
			}
			else
			{
				return L.S["Delivered"];
			}
		}

        protected void HandleComposeButtonClicked(object sender, EventArgs e)
        {
            ShowComposeMessageController();
        }
        
        /// <summary>
        /// True only for Boss users and messages whose send date is still in the future.
        /// </summary>
        protected virtual bool CanDeleteMessage(CMSListContent message)
        {
            return CurrentUser.IsInRole(Environment.AuthorizationLevel.Boss) && message.GetValue("SendDate").DBDateTimeOffset() > DateTimeOffset.Now;
        }

        /// <summary>
        /// Runs on a thread-pool task and checks the role again. A null service result shows an
        /// alert whose "Try again" (index 1) starts a new DeleteMessage task on its own, and this
        /// call returns false. On success bjl.Update(true) runs before true is returned. Any
        /// exception ends in false.
        /// </summary>
        protected virtual Task<bool> DeleteMessage(CMSListContent message)
        {
            return Task.Run(() =>
            {

                if (!CurrentUser.IsInRole(Environment.AuthorizationLevel.Boss))
                {
                    Log.Debug("Current user is not allowed to delete a message.");
                    return false;
                }

                try
                {
                    var result = AppData.Services.IPelvedorUsageService.DeletePushMessage(AppData.MitaDex.DreamApp.Id, message.Id);

                    if (result == null)
                    {
                        AppData.Services.IUIService.ShowAlertMessage(L.S["Something went wrong"], L.S["Your pushmessage could not be deleted."], new[] { "Dismiss", "Try again" }, index =>
                        {
                            if (index == 1)
                            {
                                DeleteMessage(message);
                            }
                        });
                        return false;
                    }

                    if (bjl != null)
                    {
                        bjl.Update(true); 
                    }
                    return true;
                }
                catch (Exception e)
                {

                }
                return false;   
            });
        }


        protected virtual void EditMessage(CMSListContent message)
        {
            if (!CurrentUser.IsInRole(Environment.AuthorizationLevel.Boss)) {
                Log.Debug("Current user is not allowed to edit a message.");
                return;
            }
        
        }       
        
        /// <summary>
        /// Requests from non-Boss users are logged and ignored. The child item is created once,
        /// with "ReturnOnCompletion" set so MNGSendPushMessageController pops back after a
        /// successful send.
        /// </summary>
        protected virtual void ShowComposeMessageController()
        {


            if (!CurrentUser.IsInRole(Environment.AuthorizationLevel.Boss)) {
                Log.Debug("Current user is not allowed to compose a new message.");
                return;
            }

            if (composeApplicationItem == null)
            {
                composeApplicationItem = ApplicationItem.CreateChild("Compose", typeof(MNGSendPushMessageController));
                composeApplicationItem.Arguments["ReturnOnCompletion"] = true;
            }

            ShowChild(composeApplicationItem, true);
        }
    }
}
