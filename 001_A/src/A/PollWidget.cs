/*
 * Presents a poll question as a list with one button per answer option; tapping a button records
 * that option and moves on to the next page. Loaded builds the ListView inside the container found
 * by the base class, and OnStart attaches the adapter over AnswerOptions. The adapter's create and
 * fill callbacks bind each row. GetFinalData later returns the chosen option as the single answer.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	[QuestionTypeRegistration("E5177D8A-5140-E211-B5B0-00155D130A1E", "Best")]
	sealed class PollWidget : QuestionWidget
	{
		#region Props
		bool _isImageSet;
		protected AnswerOption SelectedAnswer;
		protected ListView _listView;
		protected AnswerOptionsAdapter<AnswerOption> _itemsAdapter;
		#endregion

		public PollWidget()
		{
		}

		public PollWidget(IntPtr Handle, JniHandleOwnership Transfer) :
			base(Handle, Transfer)
		{
		}

		protected override void Loaded()
		{
			// The base call has to come first, because it finds the container that SetupLV adds
			// the list to.
			base.Loaded();

			SetupLV();
		}

		public override void OnStart()
		{
			base.OnStart();

			SetupItemsAdapter();
		}

		void SetupLV()
		{
			// Computed once per load and read by both row callbacks to decide whether rows show an
			// image.
			_isImageSet = AppItemHandler.IsImageSet(Question);
			_listView = new ListView(Context);
			_listView.CacheColorHint = ColorStates.FromString("Transparent");
			_listView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
			
			MainContainer.AddView(_listView);
		}

		void SetupItemsAdapter()
		{
			_itemsAdapter = new AnswerOptionsAdapter<AnswerOption>(Context, 2130903185, AnswerOptions, OnCreateListItem, OnFillView);
			_listView.Adapter = _itemsAdapter;
		}

		void OnFillView(ref View view)
		{
			var answerButton = view.FindViewById<DWButton>(2131493345);
			// Detaching before attaching keeps exactly one handler per button, even when the same
			// row view is filled again.
			answerButton.Tapped -= OnAnswerButtonClicked;
			answerButton.Tapped += OnAnswerButtonClicked;

			if (!_isImageSet)
			{
				view.FindViewById<DWImageView>(2131493113).Visibility = ViewStates.Gone;
			}
		}

		void OnAnswerButtonClicked(object sender, EventArgs args)
		{
			var dwButton = sender as DWButton;

			if (dwButton != null)
			{
				var answer = dwButton.DWTag as AnswerOption;

				if (answer != null)
				{
					SelectedAnswer = answer;
					FillWithFinishAnouncementPage();
				}
			}
		}

		void OnCreateListItem(int position, View view, AnswerOption answerOption)
		{
			// OnAnswerButtonClicked reads this stored option to find out which answer was tapped.
			view.FindViewById<DWButton>(2131493345).DWTag = answerOption;

			using (var titleTextView = view.FindViewById<TextView>(2131493114))
			{
				AndroidExtensions.ShowTextOrHide(titleTextView, answerOption.Description, false);
				AndroidExtensions.SetStyle(titleTextView, ApplicationItem.Style, "");
				titleTextView.SetTextColor(ApplicationItem.Style.TitleColor);
			}

			using (var descriptionTextView = view.FindViewById<TextView>(2131493115))
			{
				AndroidExtensions.ShowTextOrHide(descriptionTextView, answerOption.LongDescription, false);
				AndroidExtensions.SetStyle(descriptionTextView, ApplicationItem.Style, "");
				descriptionTextView.SetTextColor(ApplicationItem.Style.BodyColor);
			}

			if (_isImageSet)
			{
				var image = view.FindViewById<DWImageView>(2131493113);
				image.RequestedDimensions = new System.Drawing.Size(80, 80);
				image.ImageUrl = answerOption.ImageUrl;
			}
		}

		public override IEnumerable<UserAnswer> GetFinalData()
		{
			// Returns one answer with value 1 for the selected option. If nothing was tapped,
			// SelectedAnswer is still null and is passed as it is.
			return new List<UserAnswer> { new UserAnswer(Question, SelectedAnswer, 1) };
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			_listView.SetBackgroundColor(Color.Transparent);
		}
	}
}
