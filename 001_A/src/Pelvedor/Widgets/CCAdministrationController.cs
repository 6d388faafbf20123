/*
 * Lists the app's registered users in an Android list grouped under first-letter headers, and lets
 * managers request an export of them by email. OnStart sets the template view holder, the grouping
 * key and the data source. HandleResult then filters and de-duplicates the loaded rows before the
 * base list draws them, and CreateCell fills in each cell's template. Tapping a row opens a reused
 * child screen for that customer's Id. The Export action-bar button is added on show and removed
 * on hide, and after a Yes/No confirmation it queues the export request off the UI thread.
 */
using Pelvedor.IoC;
using Pelvedor.Services;
using Android.Widget;
using Pelvedor.UI;
using MitaDex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pelvedor.Widgets
{
    [Widget("InternalCCRegisteredUsers")]
    internal class CCAdministrationController : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
    {
        #region Fields

        object btnRefresh;
        /// <summary>
        /// Cell markup for each user row. The {0} placeholder is its only format item and receives
        /// the localized "Points" caption in CreateCell, while the field attributes bind Name,
        /// Email and AccountValue from the row.
        /// </summary>
        const string ItemTemplate =
            "<container direction=\"horizontal\" padding=\"10\">" +

            "\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\">" +
            "\t\t<label field=\"Name\" bold=\"true\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" +
            "\t\t<label field=\"Email\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" +
            "\t</container>" +

            "\t<container direction=\"vertical\" padding=\"0, 10, 0, 0\" width=\"wrap_content\" valign=\"center\">" +
            "\t\t<label field=\"AccountValue\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
            "\t\t<label value=\"{0}\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
            "\t</container>" +

            "</container>";

        /// <summary>
        /// Child screen for customer details, created on the first row tap and reused afterwards;
        /// only its CustomerId argument changes per tap.
        /// </summary>
        ApplicationItem customerDetailsChild;
        #endregion

        #region Constructors

        public CCAdministrationController()
            : base(Resource.Layout.LayoutList, Resource.Id.LvList, Resource.Id.EmptyText, Resource.Id.ListTitle, Resource.Id.Separator)
        {
        }

        public CCAdministrationController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #endregion
        public override void OnStart()
        {
            base.OnStart();
            // The view holder type and cell layout are set before the data source starts loading.
            // CreateCell casts each holder to DWTemplateViewHolder and fills the template only
            // when that cast succeeds.
            viewHolderType = typeof(DWTemplateViewHolder);
            CellLayout = Resource.Layout.ListItemCompactTemplate;
            OrderGroupsBy = group => group.Key;
            SetupGrouping();
            AddExportButton();
            // Starts loading without awaiting it, so OnStart returns at once and the rows arrive
            // later through HandleResult; the selector passes the loaded list through unchanged.
            AutoAssignDataSourceAsync<List<CMSListContent>>(item => item).ConfigureAwait(false);
        }

        public override void OnShow()
        {
            base.OnShow();
            AddExportButton();
        }

        public override void OnHide()
        {
            RemoveExportButton();
            base.OnHide();
        }

        #region Methods

        private void AddExportButton()
        {
            // Only users in the Manager role get the button; for anyone else this method adds
            // nothing.
            if (AppData.MitaDex.DreamApp.ApplicationUserInstance.IsInRole(Environment.AuthorizationLevel.Manager))
            {
                // Removing first means the calls from both OnStart and OnShow leave one Export
                // button rather than two.
                RemoveExportButton();
                AMActionBar.AddButton(L.S["Export"], RequestExportOfApplicationUsers);
            }

        }

        private void RemoveExportButton()
        {
            // The button is found by its localized caption, so this must use the same text as
            // AddExportButton.
            AMActionBar.RemoveButton(L.S["Export"]);
        }

        private void SetupGrouping()
        {
            GroupByExpression = GetIndexExpression();
        }

        #endregion

        #region ListCreation implementation
        protected override void CreateCell(DWViewHolder<CMSListContent> view)
        {
            var sview = view as DWTemplateViewHolder;
            if (sview != null)
            {
                sview.SetItemTemplate(string.Format(ItemTemplate, L.S["Points"]));
            }
            base.CreateCell(view);
        }

        protected override void DrawCell(int position, DWViewHolder<CMSListContent> view, CMSListContent item)
        {
            base.DrawCell(position, view, item);
            view.Update();
        }

        protected override void ItemClick(DWViewHolder<CMSListContent> view)
        {
            base.ItemClick(view);

            // The tapped row's Id becomes the CustomerId argument of the details screen.
            ShowCustomerDetails(view.DataObject.Id);
        }

        protected override void HandleResult(IList<CMSListContent> result)
        {
            // Drops rows whose Name is null or empty, then keeps only the first remaining row for
            // each Email value. For example, four rows where one has a blank Name and two of the
            // others share one Email reduce to two rows.
            var moderatedListContent = result.Where(item => !string.IsNullOrEmpty(Global.DBString(item.GetValue("Name")))).GroupBy(customer => customer["Email"]).Select(group => group.FirstOrDefault()).ToList();
            base.HandleResult(moderatedListContent);
        }

        #endregion

        #region Other methods

        private void ShowCustomerDetails(Guid customerId)
        {
            Arg.NotNullOrEmpty("customerId", customerId);
            if (customerDetailsChild == null)
            {
                // Created once as a child of this screen; later taps only overwrite the argument
                // below.
                customerDetailsChild = this.ApplicationItem.CreateChild(L.S["Customer info"], typeof(CCUpdateController), true);
                customerDetailsChild.Widget = "CCInternalCustomerDetails";
            }
            customerDetailsChild.Arguments["CustomerId"] = customerId;
            this.ShowChild(customerDetailsChild, true);
        }

        private Func<CMSListContent, string> GetIndexExpression()
        {
            return item =>
            {
                // The grouping key is the uppercased first character of the trimmed name when it
                // is a letter, otherwise "#". An empty name becomes "#" first, so name[0] always
                // exists. For example, " zeta" gives "Z" and "3D" gives "#".
                string name = Global.DBString(item.GetValue("Name")).Trim().OrWhenNullOrEmpty("#");
                return char.IsLetter(name[0]) ? name[0].ToString().ToUpperInvariant() : "#";
            };
        }

        protected virtual void RequestExportOfApplicationUsers()
        {
            var uiService = ServiceLocator.Default.Resolve<IUIService>();
            // The button order makes index 0 No and index 1 Yes; the message names the signed-in
            // user's email address as the place the export goes.
            uiService.ShowAlertMessage(L.S["Do you want to continue?"], string.Format(L.S["You are about to request an export of all the registerd users of your app. The export will be send to '{0}'"], AppData.MitaDex.DreamApp.ApplicationUserInstance.EmailAddress), new[] { L.S["No"], L.S["Yes"] }, index =>
            {
                if (index == 1)
                {
                    // The request runs on a thread-pool thread, so the confirmation callback
                    // returns without waiting for the service call.
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        // An exception from the request shows the same error alert as a null
                        // result.
                        try
                        {
                            // A null result from the usage service counts as failure.
                            if (ServiceLocator.Default.Resolve<IPelvedorUsageService>().RequestExportOfApplicationUsersByEmail(AppData.MitaDex.DreamApp.Id) == null)
                            {
                                uiService.ShowAlertMessage(L.S["Something went wrong"],
                                    L.S["We couldn't send you the export of the registered users. Please contact a supervisor."],
                                    new[] { L.S["Dismiss"] });
                            }
                        }
                        catch
                        {
                            uiService.ShowAlertMessage(L.S["Something went wrong"],
                                L.S["We couldn't send you the export of the registered users. Please contact a supervisor."],
                                new[] { L.S["Dismiss"] });
                        }
                    });
                    // This notice is shown right after queuing, without waiting for the request,
                    // so the error alert above can appear after it if the request fails.
                    uiService.ShowAlertMessage(string.Empty, L.S["You will soon receive the requested export in your inbox."],
                        new[] { L.S["Ok"]}, null, false);
                }
            }, false);
        }

        #endregion
    }
}
