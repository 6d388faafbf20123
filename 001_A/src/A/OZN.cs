/*
 * Shows a list of categories the user can subscribe to, with a header rendered from a layout
 * template and a marker image on subscribed rows. OnWidgetStart renders the header, sets the
 * filter and the sort, and starts loading the data source without waiting for it. Tapping a row
 * toggles the subscription on a background task through the notification service. On success the
 * new state is saved on the item, and the row's image is then redrawn from that saved state. Title
 * and HeaderLayout take their values from the current application's push-notification widget when
 * one exists, with a fallback otherwise.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Pelvedor;
using A;

namespace A
{
	[CN("MessagesCategories")]
	[EN("86142FF4-B586-4E75-8980-CE086B18927C")]
	internal sealed class OZN : TemplateBaseList<CMSListContent>
	{
        /// <summary>
        /// Row markup: a horizontal container with a bold name label and a small right-aligned
        /// image named "checkbox".
        /// </summary>
        internal const string FAL = "<container direction=\"horizontal\" margin=\"3,10,3,10\">  <label field=\"name\" fontSize=\"15\" bold=\"true\" textColor=\"title\" height=\"34\" />  <image width=\"13\" height=\"13\" name=\"checkbox\" padding=\"0,0,0,5\" gravity=\"right\" /></container>";
        /// <summary>
        /// Header markup: a vertical container with one label holding a translated prompt about
        /// choosing categories.
        /// </summary>
        internal const string KSL = "<container direction=\"vertical\" margin=\"10\">  <label name=\"lblHeaderText\" value=\"AM:Translate([Select one or more categories that you find interesting and would like to receive notifications about.])\" textColor=\"body\" height=\"wrap_content\" /></container>";

        internal const string FSL = "There are no additional subscriptions available";

		public OZN()
		{
			base.Template = OJK.N(254512);
		}

		public OZN(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
		{
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			EmptyText = AK.J[OJK.N(253559)];
            FrameLayout header = new FrameLayout(((OO)this).Context)
			{
				LayoutParameters = new AbsListView.LayoutParams(-1, -2)
			};
			// The header view is bound to a plain object with no fields, so only values fixed in
			// the template appear; the null-conditional skips binding when rendering yields no
			// view.
			RenderTemplate(HeaderLayout, header, delegate(BML view)
			{
				view?.DataBind(new object(), false);
			});
			ListView.AddHeaderView(header);
			SetUpList();
			// The task is not awaited, so this method returns before any rows have loaded.
			AutoAssignDataSourceAsync<CMSListContent>(null, false).ConfigureAwait(false);
		}

		public override void OnShow()
		{
			base.OnShow();
		}

		protected override void DrawCell(int position, DWTemplateViewHolder<CMSListContent> holder, CMSListContent item)
		{
			base.DrawCell(position, holder, item);
			// Unsubscribed rows get a null drawable. This clears any image a reused holder kept
			// from an earlier row.
			Drawable drawable = (IsSubscribed(item) ? QE.I(ApplicationItem.OT, 2130837605, (int)ApplicationItem.OT.SubscriptColor) : null);
			holder.Layout.FindControl<DWImageView>(OJK.N(33167)).SetImageDrawable(drawable);
		}

		protected override async void ItemClick(DWTemplateViewHolder<CMSListContent> holder)
		{
			base.ItemClick(holder);
			// The returned success flag is ignored. The image is redrawn either way from the saved
			// state, so a failed toggle shows the unchanged state.
			await ToggleSubscription(holder.DataObject);
			BX.IL(delegate
			{
                Drawable drawable = ((!IsSubscribed(holder.DataObject)) ? null : QE.I(ApplicationItem.OT, 2130837605, (int)ApplicationItem.OT.SubscriptColor));
                holder.Layout.FindControl<DWImageView>(OJK.N(33167)).SetImageDrawable(drawable);
            });
		}

		internal string Title
		{
			get
			{
				ApplicationInfo info = AppData.Services.IApplicationService.CurrentApplication;
				if (info != null && info.PushNotificationWidget != null)
				{
					return GSL.Q(info.PushNotificationWidget[OJK.N(253860)], AK.J[OJK.N(253654)]);
				}
				return AK.J[OJK.N(253654)];
			}
		}

		internal string HeaderLayout
		{
			get
			{
				ApplicationInfo info = AppData.Services.IApplicationService.CurrentApplication;
				if (info != null && info.PushNotificationWidget != null)
				{
                    return GSL.Q(info.PushNotificationWidget[OJK.N(254411)], OJK.N(253901));
				}
				return OJK.N(253901);
			}
		}

		protected void SetUpList()
		{
            // Rows with an empty Id or a blank name are hidden; the rows that remain are sorted A
            // to Z by name.
            FilterExpression = (CMSListContent item) => item.Id != Guid.Empty && !string.IsNullOrWhiteSpace(item.Name);
            AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending, item => item.Name));
		}

        protected bool IsSubscribed(CMSListContent item)
        {
            PEL.Q(OJK.N(88479), item);
            // The key checked first is the one ToggleSubscription writes, so a toggled state
            // overrides the value under the second key.
            object value = item.GetValue(OJK.N(254460));
            if (value != null)
            {
                return BN.W(value);
            }
            return BN.W(item.GetValue(OJK.N(254481)));
        }

		protected Task<bool> ToggleSubscription(CMSListContent item)
		{
			PEL.Q(OJK.N(88479), item);
			// The service calls run through Task.Run, off the caller's thread. The result is true
			// only when the service call succeeds; otherwise a message is shown and the result is
			// false.
			return Task.Run(async delegate
			{
				if (IsSubscribed(item))
				{
					if (await AppData.Services.INotificationService.UnsubscribeFromCategoryAsync(item.Id))
					{
						// The flag is written only after the service confirms, so a failed call
						// leaves the saved state unchanged.
						item.SaveValue(OJK.N(254460), OJK.N(33118));
						return true;
					}
				}
				else if (await AppData.Services.INotificationService.SubscribeToCategoryAsync(item.Id))
				{
					item.SaveValue(OJK.N(254460), OJK.N(15054));
					return true;
				}
				ShowMessage(AK.J[OJK.N(218745)], AK.J[OJK.N(346797)], new string[1] { AK.J[OJK.N(283703)] }, null);
				return false;
			});
		}

	}
}
