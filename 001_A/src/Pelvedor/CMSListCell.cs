/*
 * Row cell that lists content entries, shows each entry's caption and opens a follow-up screen
 * when a row is tapped. A tapped row whose data carries a string "Module" value opens a nested
 * CMSListController for that module, with the tapped row as its header. Any other row opens a
 * CMSDetailController for that row's id. Both paths reuse one controller instance and switch its
 * type before each open.
 */
using System;

using Android.Runtime;
using Android.Widget;

namespace Pelvedor
{
    internal sealed class CMSListCell : DWCell<CMSListContent, LinearLayout, RowViewHolder<CMSListContent>>
    {
        GotoYesNoController _openController;

        public CMSListCell(IntPtr intPtr, JniHandleOwnership jniHandleOwnership)
            : base(intPtr, jniHandleOwnership)
        {
        }

        internal override bool ShouldShowTrackheader => false;

        protected override void OnLoadData()
        {
            base.OnLoadData();
            // Starts a refresh without awaiting it and discards the returned task, so loading goes
            // on after this method returns.
            var ignored = RefreshAsync<object>(null, false).ConfigureAwait(false);
        }

        protected override void UpdateRowUI(int arg1, RowViewHolder<CMSListContent> arg2, CMSListContent arg3)
        {
            base.UpdateRowUI(arg1, arg2, arg3);
            // A missing or non-string "Caption" value shows as an empty caption instead of null.
            arg2.SetCaption((arg3["Caption"] as string) ?? string.Empty);
        }

        protected override void OnRowClicked(RowViewHolder<CMSListContent> viewHolder)
        {
            base.OnRowClicked(viewHolder);
            if (viewHolder.DataObject == null)
            {
                return;
            }

            // A string "Module" value marks an entry that leads to another list rather than to a
            // detail page. The module name becomes the nested list's "Arguments" value.
            if (viewHolder.DataObject["Module"] is string contentType)
            {
                if (_openController == null)
                {
                    _openController =
                        ApplicationItem.CreateController(string.Empty, typeof(CMSListController), true, null);
                }
                // The same _openController serves both branches, so its type is reset here in case
                // an earlier tap opened a detail page.
                if (_openController.ControllerType != typeof(CMSListController))
                {
                    _openController.ControllerType = typeof(CMSListController);
                }
                _openController.Caption = ApplicationItem.Caption;
                _openController.Widget = ApplicationItem.Widget;
                _openController["Options"] = "ListContentSelected";
                _openController["Arguments"] = contentType;
                _openController.Arguments["Header"] = viewHolder.DataObject;

                UIUtility.GetRootItem(ApplicationItem)["ActiveTrackColor"] = "SenderNotificationColor";

                openPanel(_openController);
                return;
            }

            if (_openController == null)
            {
                _openController = ApplicationItem.CreateController(ApplicationItem.Caption, typeof(CMSDetailController), true, null);
            }
            // The reverse of the list branch: a controller last used for a nested list is switched
            // back to the detail type before reuse.
            if (_openController.ControllerType != typeof(CMSDetailController))
            {
                _openController.ControllerType = typeof(CMSDetailController);
            }
            _openController.Caption = ApplicationItem.Caption;
            _openController.Widget = ApplicationItem.Widget;
            // The detail controller gets the id as a string and the entry's external data source
            // under the "ExteranDataSourceID" argument key.
            _openController.DataObject = viewHolder.DataObject.Id.ToString();
            _openController.Arguments["ExteranDataSourceID"] = viewHolder.DataObject.ExternalDataSourceID;

            openPanel(_openController);
        }
    }
}
