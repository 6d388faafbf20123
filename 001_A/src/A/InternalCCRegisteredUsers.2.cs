/*
 * Lists internal CC registered users, grouped under an uppercase initial letter or "#", with one
 * row kept per AccountValue. OnStart sets the adapter type, cell layout, group ordering and
 * grouping, adds the add button for Manager-level users, and starts an asynchronous reload of the
 * list. A double tap stores the row's id and shows a reused UpdateInternalCC item for it. The add
 * button opens a confirmation dialog, and its first button queues a background code request; a
 * null result or an exception shows a failure caption.
 */
namespace A
{
    using Pelvedor;
    using MRT.MitaDex;
    using StaticResources;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading;

    [KernelContainer("InternalCCRegisteredUsers")]
    internal sealed class InternalCCRegisteredUsers : BaseRelatedDataListContainerControl<CMSListContent, Android.Widget.LinearLayout, VirtualizedRelatedDataListAdapter<CMSListContent>>
    {
        private const string CellTemplate = "<container direction=\"horizontal\" padding=\"10\">\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\">\t\t<label field=\"Name\" bold=\"true\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />\t\t<label field=\"Email\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />\t</container>\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\" width=\"wrap_content\" valign=\"center\">\t\t<label field=\"AccountValue\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />\t\t<label value=\"{0}\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />\t</container></container>";

        /// <summary>
        /// Static, so one delegate is shared by every instance; it is created on first use in
        /// GetGroupByExpression.
        /// </summary>
        private static Func<CMSListContent, string> groupKeySelector;

        /// <summary>
        /// Built on the first edit and reused after that; only its "id" argument changes between
        /// edits.
        /// </summary>
        private ApplicationItemDescriptor CurrentEditContent;

        public InternalCCRegisteredUsers() : base(0x7f03004e, 0x7f0b0077, 0x7f030035, 0x7f03001d, 0x7f0b0075)
        {
        }

        /// <summary>
        /// The (IntPtr, JniHandleOwnership) constructor is the Xamarin.Android form the runtime
        /// uses to wrap an existing Java object.
        /// </summary>
        public InternalCCRegisteredUsers(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnStart()
        {
            base.OnStart();
            this.SpecificAdapterType = typeof(BaseEditableKernelAdapter);
            this.CellLayout = 0x7f03007b;
            // Groups are ordered by their key, which is the letter or "#" produced by GetGroupKey.
            base.OrderGroupsBy = new Func<IGrouping<string, CMSListContent>, object>(GetGroupOrderKey);
            this.SetupUserInterface();
            this.AddActionButton();
            DataListConverter<List<CMSListContent>, CMSListContent> function = new DataListConverter<List<CMSListContent>, CMSListContent>(AsItemList);
            // The returned task is not awaited, so OnStart returns before the data arrives.
            // AsItemList passes the loaded list through unchanged.
            this.ReloadAndReplaceDataListContentsAsync<List<CMSListContent>>(function, true).ConfigureAwait(false);
        }

        public override void OnForeground()
        {
            base.OnForeground();
            // Paired with OnBackground, so the button is shown only while the container is in the
            // foreground.
            this.AddActionButton();
        }

        public override void OnBackground()
        {
            this.RemoveActionButton();
            base.OnBackground();
        }

        private void AddActionButton()
        {
            // Users below Manager level get no add button, though RemoveActionButton still runs
            // for them on background.
            if (UserSession.ApplicationUserInstance.CheckCurrentAccessLevel(ApplicationUser.AuthorizationLevel.Manager))
            {
                // Removing first keeps OnStart followed by OnForeground from adding the same
                // button twice.
                this.RemoveActionButton();
                Android.Views.View button = this.AMActionBar.AddButton(Resources.GetString("G_ADD_INTERNAL_CC"), new Action(this.OnAddInternalCCRequested));
            }
        }

        private void RemoveActionButton()
        {
            // The button is removed by the same localized title used to add it. The returned count
            // is not used.
            int num = this.AMActionBar.RemoveButton(Resources.GetString("G_ADD_INTERNAL_CC"));
        }

        private void SetupUserInterface()
        {
            this.GroupByExpression = this.GetGroupByExpression();
        }

        protected override void BindItemWithData(VirtualizedRelatedDataListAdapter<CMSListContent> rootContainerControl)
        {
            BaseEditableKernelAdapter adapter = rootContainerControl as BaseEditableKernelAdapter;
            if (adapter != null)
            {
                // The caption puts the "G_INTERNAL_CC" text into the "_EDIT_STRING" format. This
                // runs only when the adapter is the BaseEditableKernelAdapter type chosen in
                // OnStart.
                adapter.AddDefaultActionButtons(string.Format(Resources.GetString("_EDIT_STRING"), Resources.GetString("G_INTERNAL_CC")), null);
            }
            base.BindItemWithData(rootContainerControl);
        }

        protected override void OnDataObjectBoundtoListItem(int position, VirtualizedRelatedDataListAdapter<CMSListContent> rootContainerControl, CMSListContent dataSource)
        {
            base.OnDataObjectBoundtoListItem(position, rootContainerControl, dataSource);
            // Called after the base binding has finished, so the adapter is notified once the row
            // holds its data.
            rootContainerControl.NotifyBinding();
        }

        protected override void OnDoubleTapRequest(VirtualizedRelatedDataListAdapter<CMSListContent> rootContainerControl)
        {
            base.OnDoubleTapRequest(rootContainerControl);
            this.EditItem(rootContainerControl.DataObject.Id);
        }

        protected override void ReplaceWithItems(IList<CMSListContent> contents)
        {
            // Example: names "Ann", "", "Bob" with AccountValue 5, 5, 5, plus "Cy" with 7. The
            // empty name is dropped, "Ann" and "Bob" share key 5 and only "Ann" is kept as the
            // earlier one, giving "Ann" and "Cy". Keys are compared with object equality on the
            // stored values.
            IList<CMSListContent> list = contents.Where<CMSListContent>(HasName).GroupBy<CMSListContent, object>(GetAccountValue).Select<IGrouping<object, CMSListContent>, CMSListContent>(GetFirstItem).ToList<CMSListContent>();
            base.ReplaceWithItems(list);
        }

        private void EditItem(Guid id)
        {
            // The id is put under the "CurrentInternalCC__EditId" key and also passed as the "id"
            // argument of the shown item.
            TemporaryMemoryStorage.StoreInstance<Guid>("CurrentInternalCC__EditId", id);
            if (this.CurrentEditContent == null)
            {
                this.CurrentEditContent = ApplicationItem.ConstructApplicationItem(Resources.GetString("G_ADD_INTERNAL_CC"), typeof(UpdateInternalCC), true, null, new KeyValuePair<string, string>[0]);
                this.CurrentEditContent.Widget = "iwidget";
            }
            this.CurrentEditContent.Arguments["id"] = id;
            base.ShowItem(this.CurrentEditContent, true);
        }

        private Func<CMSListContent, string> GetGroupByExpression()
        {
            if (groupKeySelector == null)
            {
                groupKeySelector = new Func<CMSListContent, string>(GetGroupKey);
            }
            return groupKeySelector;
        }

        protected void OnAddInternalCCRequested()
        {
            // The dialog is resolved once and kept on the request, so the result callback and
            // SendCode show their follow-up messages through the same instance.
            SendCodeRequest request = new SendCodeRequest {
                Dialog = DependencyContainer.ResolveType<ApplicationDialog>()
            };
            // The caption is filled with the current user's email address. Button order sets the
            // indexes: "_OKAY" is 0 and "_CANCEL" is 1.
            request.Dialog.Show(Resources.GetString("G_INTERNAL_CC"), string.Format(Resources.GetString("S_SENT_INTERNAL_CC_CAPTION"), UserSession.ApplicationUserInstance.EmailAddress), new string[] { Resources.GetString("_OKAY"), Resources.GetString("_CANCEL") }, new Action<int>(request.OnDialogResult), false);
        }

        private static object GetGroupOrderKey(IGrouping<string, CMSListContent> group)
        {
            return group.Key;
        }

        private static IList<CMSListContent> AsItemList(List<CMSListContent> items)
        {
            return items;
        }

        private static bool HasName(CMSListContent item)
        {
            // The value is converted to a string first, so a missing, null or empty name removes
            // the item in ReplaceWithItems.
            return !string.IsNullOrEmpty(Utility.GetConvertToStringValue(item.GetValue("Name")));
        }

        private static object GetAccountValue(CMSListContent item)
        {
            // Items with a null AccountValue share a single group, because GroupBy accepts null
            // keys.
            return item["AccountValue"];
        }

        private static CMSListContent GetFirstItem(IGrouping<object, CMSListContent> group)
        {
            // GroupBy never yields an empty group, so this returns the group's first item in input
            // order.
            return group.FirstOrDefault<CMSListContent>();
        }

        private static string GetGroupKey(CMSListContent item)
        {
            // Whitespace and characters are stripped from the trimmed name, with "#" passed as the
            // extra argument. s[0] is read only when something is left afterwards, since HasName
            // only guarantees that the name was non-empty before stripping.
            string s = Pelvedor.Utility.RemoveAllWhiteSpacingAndCharactersFromString(Utility.GetConvertToStringValue(item.GetValue("Name")).Trim(), "#");
            // Example: if the name " alice" is trimmed and stripped to "alice", 'a' is a letter
            // and the key is "A". A name starting with a digit, or one left empty, gets "#".
            if (s.Length > 0 && char.IsLetter(s[0]))
            {
                return s[0].ToString().ToUpperInvariant();
            }
            return "#";
        }

        private sealed class SendCodeRequest
        {
            public ApplicationDialog Dialog;

            public void OnDialogResult(int buttonIndex)
            {
                WaitCallback callback = null;
                // Index 0 is the first button, "_OKAY", so the code request is sent only for
                // that button.
                if (buttonIndex == 0)
                {
                    if (callback == null)
                    {
                        callback = new WaitCallback(this.SendCode);
                    }
                    // The one-argument QueueUserWorkItem overload passes null as the state, which
                    // SendCode ignores.
                    ThreadPool.QueueUserWorkItem(callback);
                    // The success caption is shown at once, before the request completes, so a
                    // failure dialog from SendCode may appear after it.
                    this.Dialog.Show(string.Empty, Resources.GetString("S_SENT_INTERNAL_CC_SUCCESS_CAPTION_MOBILE"), new string[] { Resources.GetString("_CLOSE") }, null, false);
                }
            }

            public void SendCode(object state)
            {
                try
                {
                    // This runs on a thread-pool thread. An exception shows the same failure
                    // dialog as a null DataSet.
                    DataSet result = DependencyContainer.ResolveType<InternalCCService>().SendInternalCCAddOrRemoveCode(UserSession.Id);
                    // Any non-null DataSet counts as success; its contents are not read and no
                    // further dialog is shown.
                    if (result == null)
                    {
                        this.Dialog.Show(Resources.GetString("G_INTERNAL_CC"), Resources.GetString("S_SENT_INTERNAL_CC_FAILED_CAPTION"), new string[] { Resources.GetString("_OKAY") }, null, false);
                    }
                }
                catch
                {
                    this.Dialog.Show(Resources.GetString("G_INTERNAL_CC"), Resources.GetString("S_SENT_INTERNAL_CC_FAILED_CAPTION"), new string[] { Resources.GetString("_OKAY") }, null, false);
                }
            }
        }
    }
}
