/*
 * Base for question pages: it finds the question text view and a container for subclass content,
 * shows the question text on start and themes it. Question has to be set before OnStart.
 * Subclasses override GetFinalData and call FillWithFinishAnouncementPage to leave the page.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
	class QuestionWidget : WidgetBase<LinearLayout>, IQuestion
	{
		ApplicationItem _nextItem;
		LinearLayout _linearLayoutContainer;
        TextView _mainQuestionTextView;

		public QuestionWidget() : base(2130903183, 2131493001)
		{
			AppItemHandler.InitWidget(this);
		}

		public QuestionWidget(IntPtr Handle, JniHandleOwnership Transfer) : base(Handle, Transfer)
		{
		}

		protected LinearLayout MainContainer
		{
			get
			{
				return _linearLayoutContainer;
			}
		}

        protected override void Loaded()
		{
			base.Loaded();

			_mainQuestionTextView = Find<TextView>(2131493342);
			_linearLayoutContainer = Find<LinearLayout>(2131493042);
		}

		public override void OnStart()
		{
			base.OnStart();

			AndroidExtensions.ShowTextOrHide(_mainQuestionTextView, Question.Question, true);
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			AndroidExtensions.SetStyle(_mainQuestionTextView, ApplicationItem.Style, "");
			_mainQuestionTextView.SetTextColor(ApplicationItem.Style.BodyColor);
		}

		public DWQuestionType QuestionType { get; set; }
		public QuestionItem Question { get; set; }
		public List<AnswerOption> AnswerOptions { get; set; }

		/// <summary>
		/// Yields no answers here; question types that collect answers override it.
		/// </summary>
		public virtual IEnumerable<UserAnswer> GetFinalData()
		{
			return null;
		}

		public virtual void FillWithFinishAnouncementPage()
		{
            // There are three outcomes. The finish item maps to the finish activity's widget item,
            // any other next item is opened directly, and no next item shows a connection error
            // dialog.
            _nextItem = AppItemHandler.GetNextItem(this, ApplicationItem);

			if (_nextItem == AppItemHandler.GetFinishApplicationItem(ApplicationItem))
            {
                this.Invalidate(AppItemHandler.GetWidgetItem(ApplicationItem, typeof(global::Pelvedor.VTFinishActivity)));
                return;
            }

            if (_nextItem != null)
            {                
               this.Invalidate (_nextItem);
                return;
            }

			Dialogs.Show(Context, ApplicationResources.Strings["WarningTitleWarning"], ApplicationResources.Strings["ConnectionError"]);
		}
	}
}
