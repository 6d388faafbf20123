/*
 * Lists the pending shake invitations held by IShakerService, turning each into a CMSListContent
 * whose "linkid" value is the shake's payload. The user picks a row, shown by a tinted check in
 * the template's "checkbox" control, and Confirm sends ConfirmShake, shows a busy view and
 * schedules RefreshDataRemote after 2.5 seconds. The screen closes when a refreshed list shows the
 * pending payload as confirmed, or when Cancel is tapped; both paths clear the static Showing and
 * call DisplayClosed on the service. The selection key, the pending payload and the last selected
 * holder are shared between the click, draw and refresh paths.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MitaDex;
using Pelvedor.IoC;
using Pelvedor.Services;
using System;
using System.Linq;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Pelvedor
{
    class ShakeRequestActivity : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
	{
		/// <summary>
		/// Resolved in ActivityDidWire, so it is null before wiring.
		/// </summary>
		IShakerService service;

		/// <summary>
		/// The "linkid" of the selected row, or empty when none is selected.
		/// </summary>
		string selection;
		/// <summary>
		/// Payload sent for confirmation; a refresh closes the screen once that payload shows as
		/// confirmed.
		/// </summary>
		string confirmPending;
		/// <summary>
		/// Holder last drawn with a check, so the check can be redrawn off when another row is
		/// picked.
		/// </summary>
		DWViewHolder<CMSListContent> selectedView;

		DWButton btnConfirm;
		DWButton btnCancel;

        /// <summary>
        /// Non-null while a delayed refresh is pending; this keeps more than one refresh from being
        /// queued.
        /// </summary>
        PulseTimer timer;
        /// <summary>
        /// Set to the open instance in OnWidgetStart and cleared on close.
        /// </summary>
        public static ShakeRequestActivity Showing;

		public ShakeRequestActivity() : base(Resource.Layout.AMRequestShakeView, Resource.Id.Panel,
            Resource.Layout.AMListCell, Resource.Id.MainTemplateView, Resource.Id.lvActiveWidget) {
		}

		public ShakeRequestActivity(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
		{			
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			service = ServiceLocator.Default.Resolve<IShakerService>();
            // DrawCell and CreateCell cast holders to DWTemplateViewHolder, so the holder type is
            // switched here before cells are created.
            viewHolderType = typeof(DWTemplateViewHolder);
            CellLayout = Resource.Layout.AMListCell;
		}

		protected override void OnWidgetStart ()
		{
			base.OnWidgetStart ();           
            confirmPending = String.Empty;
            // A missing name falls back to the localized "(Empty)", and the payload is stored as
            // "linkid", which serves as the row's identity for selection and confirmation.
            var invitationList = service.Invitations
						.ConvertAll(shake => new CMSListContent
						{
							Name = shake.Name.OrWhenNullOrEmpty(L.S["(Empty)"]),
							ImageId = shake.PhotoId,
							Lat = shake.Lat,
							Long = shake.Lng
                            , ["GeoOffset"] = shake.GeoOffset
                            , ["DeviceId"] = shake.DeviceId
                            , ["Confirmed"] = shake.Confirmed
							, ["linkid"] = shake.Payload
						});
            HandleResult(invitationList);
            // A single invitation is preselected; with zero or several, nothing is selected.
            selection = invitationList.Count == 1 ? Global.DBString(invitationList[0]["linkid"]) : string.Empty;


            btnConfirm = null;

            btnConfirm = new DWButton(Context, ApplicationItem.Style);
            btnConfirm.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            btnConfirm.Text = L.S["Confirm"];
            btnConfirm.OnClick += (s, e) => { ConfirmSelectedShake(); };


		    btnCancel = new DWButton(Context, ApplicationItem.Style);
            btnCancel.Text = L.S["Cancel"];
            btnCancel.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

            btnCancel.OnClick += (s, e) =>
		   	{
				Showing = null;
		   		Finish();
		   		(service as ShakerService).DisplayClosed();
		   	};
            // Both buttons are appended to the lvActiveWidget container.
            FindViewById<LinearLayout>(Resource.Id.lvActiveWidget).AddViews(btnConfirm, btnCancel);
			Showing = this;
		}

		#region Button events
		private void ConfirmSelectedShake() {
			// If no invitation matches, for example when nothing is selected, nothing is
			// confirmed, but the busy view and the refresh still run.
			var shake = service.Invitations.FirstOrDefault(s => s.Payload == selection);
			if (shake != null) {
				confirmPending = shake.Payload;
				service.ConfirmShake(shake);
			}
			ShowBusyView();
            // Taps within the 2.5-second wait reuse the pending timer. The timer clears itself
            // when it fires and runs the refresh on the UI thread.
            if(timer== null) {
			    timer = PulseTimerManager.CreateDelayedAction(2500, () => {
			        timer = null;
			        UIManager.Execute(() => { RefreshDataRemote(); });
			    } );
            }
                                   
		}
		#endregion
		#region public method
		public void RefreshDataRemote() {
			var invitationList = service.Invitations
						.ConvertAll(shake => new CMSListContent
						{
							Name = shake.Name.OrWhenNullOrEmpty(L.S["(Empty)"]),
							ImageId = shake.PhotoId,
							Lat = shake.Lat,
							Long = shake.Lng
                            , ["GeoOffset"] = shake.GeoOffset
                            , ["DeviceId"] = shake.DeviceId
                            , ["Confirmed"] = shake.Confirmed
							, ["linkid"] = shake.Payload
						});
			// With several invitations, the previous selection is kept as it is, even if its
			// invitation is gone.
			if (invitationList.Count == 1)
				selection = Global.DBString(invitationList[0]["linkid"]);

            HideBusyView();
			HandleResult(invitationList);
			// The screen closes only when the pending payload is present and marked Confirmed;
			// otherwise the refreshed list is shown and the screen stays open.
			if (!string.IsNullOrEmpty(confirmPending) && invitationList.FirstOrDefault(x => Global.DBString(x["linkid"]) == confirmPending && Global.DBBool(x["Confirmed"])) != null)
			{
				confirmPending = string.Empty;
				Showing = null;
				Finish();
				(service as ShakerService).DisplayClosed();
			}
		}
		#endregion

		protected override void ItemClick (DWViewHolder<CMSListContent> view)
		{
			base.ItemClick (view);
			var linkId = Global.DBString(view.DataObject["linkid"]);
			// Tapping the selected row clears the selection; any other row becomes selected.
			// Example: with selection "A", tapping A gives "" and tapping B gives "B".
			if (selection.Equals(linkId))
				selection = String.Empty;
			else
				selection = linkId;
			// The previously checked holder is redrawn to remove its check; these redraws pass 0
			// as the position.
			if (selectedView != null && selectedView != view)
				DrawCell(0, selectedView, selectedView.DataObject);
			DrawCell(0, view, view.DataObject);
			// When no confirm button exists, a tap confirms right away.
			if (btnConfirm == null)
				ConfirmSelectedShake();
		}
		protected override void DrawCell (int position, DWViewHolder<CMSListContent> view, CMSListContent item)
		{
			base.DrawCell (position, view, item);

			// The cast result is used without a null check, relying on the holder type set in
			// ActivityDidWire.
			var template = view as DWTemplateViewHolder;
			var linkId = Global.DBString(view.DataObject["linkid"]);
			// If the item template has no control named "checkbox", no selection mark is drawn and
			// selectedView is not updated.
			DWImageView _checkBox = template.Layout.FindControl<DWImageView>("checkbox");
			if (_checkBox != null) {
				if (selection == linkId)
					selectedView = view;
				// The selected row shows check_circle tinted with the style's SubscriptColor;
				// other rows get a null drawable.
				var resource = selection != linkId ? null : ImageHandler.GetColoredResource (ApplicationItem.Style, Resource.Drawable.check_circle, (int)this.ApplicationItem.Style.SubscriptColor);
				_checkBox.SetImageDrawable(resource);
			}
		}
        protected override void CreateCell(DWViewHolder<CMSListContent> view)
        {
            var template = view as DWTemplateViewHolder;
            // The item template comes from this["ItemTemplate"] and is set before the base creates
            // the cell.
            if (template != null)
                template.SetItemTemplate(this["ItemTemplate"]);
            base.CreateCell(view);
        }
    }
}
