/*
 * Lists survey items as cards. On a tap it opens the voting page only if voting is enabled and the
 * current time lies inside the item's voting window. The list loads on each start through
 * GetDataForVoteList, which passes the loader's argument and this widget's item to the handler.
 */
using Environment = System.Environment;
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
    [WidgetRegistration("Voting")]
    sealed class VotingWidget : StyledGridWidgetBase<SurveyItem, LinearLayout, CardViewHolder<SurveyItem>>
    {
        #region GetItem - precached item
        private ApplicationItem _currentItem;
        #endregion
        
        public VotingWidget(IntPtr handler, JniHandleOwnership ownership) : base(handler, ownership)
        {
        }

        public override void OnStart()
        {
            base.OnStart();
            var r = this.YieldList<object>(GetDataForVoteList, false).ConfigureAwait(false);
        }

        protected override void InitCachedViewItemFromModel(CardViewHolder<SurveyItem> item)
        {
            base.InitCachedViewItemFromModel(item);
            // Applied after the base setup, so this 100x100 request wins over any size the base
            // sets.
            item.Image.RequestedDimensions = new System.Drawing.Size(100, 100);
        }

        protected override void InitViewItemFromModel(int position, CardViewHolder<SurveyItem> item, SurveyItem dataObject)
        {
            base.InitViewItemFromModel(position, item, dataObject);

            AndroidExtensions.Show(item.SubTitle, item.SubTitle.Text);
        }

        protected override void OnItemClicked(CardViewHolder<SurveyItem> item)
        {
            base.OnItemClicked(item);

            if (!AppItemHandler.IsVotingEnabled(item.DataObject))
            {
                Dialogs.Show(Context, ApplicationResources.Strings["WarningTitleWarning"], ApplicationResources.Strings["WarningTitleVotingIsDisabled"]);
                return;
            }

            // Both bounds are exclusive. A tap exactly at VotingEnabledFrom reports not started
            // and one exactly at VotingEnabledTill reports ended, so with a 10:00 to 12:00 window
            // only taps after 10:00 and before 12:00 get through.
            if (DateTimeOffset.Now <= item.DataObject.VotingEnabledFrom)
            {
                Dialogs.Show(Context, ApplicationResources.Strings["WarningTitleWarning"], string.Format(ApplicationResources.Strings["WarningTitleVotingIsNotStarted"], Environment.NewLine));
                return;
            }

            if (DateTimeOffset.Now >= item.DataObject.VotingEnabledTill)
            {
                Dialogs.Show(Context, ApplicationResources.Strings["WarningTitleWarning"], ApplicationResources.Strings["WarningTitleVotingIsEnded"]);
                return;
            }

            // Overwritten on every tap that passes the checks; nothing happens when no voting page
            // item is found.
            _currentItem = AppItemHandler.GetVotingPageApplicationItem(item.DataObject, this.ApplicationItem);

            if (_currentItem != null)
                Invalidate(_currentItem);
        }

        private IList<SurveyItem> GetDataForVoteList(object args)
        {
            return AppItemHandler.GetVoteCandidatesList(args, ApplicationItem);
        }
    }
}
