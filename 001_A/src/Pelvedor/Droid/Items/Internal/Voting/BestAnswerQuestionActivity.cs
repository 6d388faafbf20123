/*
 * Shows one question's answer options as a list of buttons and records the one the user taps.
 * OnCreateManager adds a full-size ListView to the base class's MainContainer and computes
 * showImage. OnStart then attaches an XF adapter over AnswerOptions, given PrepareView and
 * BindItem as callbacks. BindItem stores each option in its button's DWTag. OnAnswerClick reads
 * that option back into lastTag and calls StartNextActivity, and CreateVotingIdentifiers reports
 * it together with the question and the value 1.
 */
using Android.Widget;
using System;
using System.Collections.Generic;
using A;

namespace Pelvedor.Droid.Items.Internal.Voting
{
    using global::Android.Views;

    [XW("E5177D8A-5140-E211-B5B0-00155D130A1E", "Best")]
    internal sealed class BestAnswerQuestionActivity : QuestionActivity
    {
        public BestAnswerQuestionActivity() { }

        public BestAnswerQuestionActivity(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership) { }

        /// <summary>
        /// Set once in CreateListView and read by both PrepareView and BindItem, so it must be
        /// computed before the adapter exists, which holds when OnCreateManager runs before
        /// OnStart.
        /// </summary>
        private bool showImage;
        /// <summary>
        /// Option of the last tapped button; it stays null until a tap, and CreateVotingIdentifiers
        /// passes it on as it is.
        /// </summary>
        protected AnswerOption lastTag;
        protected global::Android.Widget.ListView answersListView;
        protected XF<AnswerOption> adapter;

        protected override void OnCreateManager()
        {
            base.OnCreateManager();

            this.CreateListView();
        }

        public override void OnStart()
        {
            base.OnStart();

            this.DoWork();
        }

        private void CreateListView()
        {
            this.showImage = XEW.ary(this.Question);

            var listView = new global::Android.Widget.ListView(this.CurrentActivity)
            {
                CacheColorHint = FX.I(HRV.W(79913))
            };

            // Match-parent in both directions so the list fills MainContainer.
            listView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            this.answersListView = listView;

            this.MainContainer.AddView(listView);
        }

        private void DoWork()
        {
            // Needs answersListView from CreateListView, so DoWork relies on OnCreateManager
            // having run first.
            adapter = new XF<AnswerOption>(this.CurrentActivity, 2130903185, this.AnswerOptions, this.BindItem, this.PrepareView);

            this.answersListView.Adapter = adapter;
        }

        private void PrepareView(ref View view)
        {
            var button = view.FindViewById<DWButton>(2131493345);

            // Removing before adding keeps exactly one OnAnswerClick subscription even if
            // PrepareView runs again on the same row view; without it, one tap would start the
            // next activity several times.
            button.ButtonClick -= this.OnAnswerClick;
            button.ButtonClick += this.OnAnswerClick;

            // Gone also drops the image's space, and BindItem skips the image lookup because
            // showImage is false.
            if (!showImage)
            {
                view.FindViewById<DWImageView>(2131493113).Visibility = ViewStates.Gone;
            }
        }

        private void OnAnswerClick(object sender, EventArgs args)
        {
            // Taps whose sender is not a DWButton, or whose DWTag is not an AnswerOption, are
            // ignored and leave lastTag unchanged.
            if (sender is DWButton button)
            {
                if (button.DWTag is AnswerOption allowedAnswer)
                {
                    this.lastTag = allowedAnswer;
                    this.StartNextActivity();
                }
            }
        }

        private void BindItem(int index, View view, AnswerOption value)
        {
            // OnAnswerClick later reads this tag to learn which option was chosen.
            view.FindViewById<DWButton>(2131493345).DWTag = value;

            // Each using block disposes its TextView reference once text, typeface and colour are
            // applied; the description gets TitleColor and the long description BodyColor.
            using (var textViewTitle = view.FindViewById<TextView>(2131493114))
            {
                AndroidExtensions.ajh(textViewTitle, value.Description, false);

                AndroidExtensions.ApplyTypefaceFilter(textViewTitle, this.ApplicationItem.Style, vzb.Wma(@"◀㽺㡺㕺㑺㡺㑺㳺㙺㰺㔺㔺㡺㰺ⴺ㽺㑺㢺", 28));

                textViewTitle.SetTextColor(this.ApplicationItem.Style.TitleColor);
            }

            using (var textViewBody = view.FindViewById<TextView>(2131493115))
            {
                AndroidExtensions.ajh(textViewBody, value.LongDescription, false);

                AndroidExtensions.ApplyTypefaceFilter(textViewBody, this.ApplicationItem.Style, vzb.Wma(@"◀㽺㡺㕺㑺㡺㑺㳺㙺㰺㔺㔺㡺㰺ⴺ㽺㑺㢺", 28));

                textViewBody.SetTextColor(this.ApplicationItem.Style.BodyColor);
            }

            if (showImage)
            {
                var image = view.FindViewById<DWImageView>(2131493113);
                // Images are requested at 80 by 80 only when showImage is true; otherwise
                // PrepareView has already hidden the view.
                image.RequestedDimensions = new System.Drawing.Size(80, 80);
                image.ImageUrl = value.ImageUrl;
            }
        }

        public override IEnumerable<ZEW> CreateVotingIdentifiers()
        {
            // Always a single identifier; lastTag is null if no answer has been tapped yet.
            return new List<ZEW>() { new ZEW(this.Question, lastTag, 1) };
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // Runs after the base theme so the list background is forced transparent.
            this.answersListView.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
        }
    }
}
