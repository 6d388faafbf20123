/*
 * Lists surveys with a filter and sort order taken from VTHelper and loads them on every start
 * through VTHelper.ProcessResult. A tap runs three checks in turn (already voted, not started,
 * closed) and shows an alert at the first that fails; only when all pass is the survey started
 * through VTHelper.StartSurvey.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MitaDex;

namespace Pelvedor
{
	[Widget("Voting")]
	class VTSurveyListActivity : BaseList<VTSurvey, LinearLayout, DWDoubleListItemWithImage<VTSurvey>>
	{
		ApplicationItem child;

		public VTSurveyListActivity() : base(
			item => item.Name,
			item => item.Description,
			item => item.ImageUrl,
			null,
			null,
			null,
			null,
			Resource.Layout.DWDefaultListItemLayout,
			Resource.Id.pageContainerList,
			Resource.Layout.AMSingleItemWithImageLayout,
			Resource.Layout.AMLoadMoreLayout,
			Resource.Id.empty_view_7f0801d0)
		{
			this.FilterExpression = VTHelper.ResolveFilter();
			this.AddSortExpression(VTHelper.ResolveOrder());
		}

		public VTSurveyListActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		public override void OnStart()
		{
			base.OnStart();

			AutoAssignDataSourceAsync<object>(result => VTHelper.ProcessResult(result, this.ApplicationItem));
		}

		protected override void CreateCell(DWDoubleListItemWithImage<VTSurvey> view)
		{
			base.CreateCell(view);
			// Survey images are requested at 100 by 100.
			view.Image.RequestedDimensions = new Size(100, 100);
		}

		protected override void DrawCell(int position, DWDoubleListItemWithImage<VTSurvey> view, VTSurvey item)
		{
			base.DrawCell(position, view, item);

			// The subtitle is hidden when the survey has no description text.
			view.SubTitle.HideWhenStringIsNullOrEmpty(view.SubTitle.Text);
		}

		protected override void ItemClick(DWDoubleListItemWithImage<VTSurvey> view)
		{
			base.ItemClick(view);

			if (!VTHelper.CanSubmit(view.DataObject))
			{
				DWAlertView.Show(Context, L.S[""], L.S["You have already voted."]);
				return;
			}

			// The start time itself still counts as not started; for example VotingEnabledFrom at
			// 10:00 rejects a tap at exactly 10:00.
			if (DateTimeOffset.Now <= view.DataObject.VotingEnabledFrom)
			{
				DWAlertView.Show(Context, L.S[""], string.Format(L.S["Voting hasn't started yet.{0}Please come back later."], global::System.Environment.NewLine));
				return;
			}

			// The end time itself counts as closed, so a tap at exactly VotingEnabledTill is
			// refused.
			if (DateTimeOffset.Now >= view.DataObject.VotingEnabledTill)
			{
				DWAlertView.Show(Context, L.S[""], L.S["Voting is closed. You can't vote anymore."]);
				return;
			}

			// A null result from StartSurvey means no screen is opened.
			child = VTHelper.StartSurvey(view.DataObject, this.ApplicationItem);
			if (child != null)
			{
				StartActivity(child);
			}
		}
	}
}
