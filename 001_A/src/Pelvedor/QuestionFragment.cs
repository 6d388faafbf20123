/*
 * Base quiz page that shows the question text above an answer container for subclasses to fill.
 * The parameterless constructor registers the page with QuizNavigator. GoToNext asks the navigator
 * for the next item: the finished marker opens the result page, any other item is opened, and no
 * item shows a dialog.
 */
using A;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal class QuestionFragment : BaseFragment<LinearLayout>, IQuestionPage
	{
		private ApplicationItem nextItem;
		private TextView questionTextView;
		private LinearLayout answerContainer;

		public QuestionFragment() : base(2130903183, 2131493001)
		{
			// Only the parameterless constructor registers; the JNI constructor does not.
			QuizNavigator.Register(this);
		}

		public QuestionFragment(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		protected LinearLayout AnswerContainer
		{
			get { return answerContainer; }
		}

		protected override void OnFindViews()
		{
			base.OnFindViews();
			questionTextView = FindView<TextView>(2131493342);
			answerContainer = FindView<LinearLayout>(2131493042);
		}

		public override void OnStart()
		{
			base.OnStart();
			// Question must be set before start, since its Question text is read here.
			AndroidExtensions.SetTextOrHide(questionTextView, Question.Question, true);
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			questionTextView.ApplyTheme(ApplicationItem.Theme, "LargeBody");
			questionTextView.SetTextColor(ApplicationItem.Theme.BodyColor);
		}

		public QuestionKind QuestionType { get; set; }

		public QuizQuestion Question { get; set; }

		public List<AnswerOption> AnswerOptions { get; set; }

		public virtual IEnumerable<QuestionAnswer> GetAnswers()
		{
			// Returns null, not an empty sequence; subclasses override this to report their
			// answers.
			return null;
		}

		public virtual void GoToNext()
		{
			nextItem = QuizNavigator.GetNextItem(this, ApplicationItem);
			// The finished marker is checked first so that it is never opened as if it were a
			// question.
			if (nextItem == QuizNavigator.GetFinishedMarker(ApplicationItem))
			{
				NavigateTo(QuizNavigator.CreateItem(ApplicationItem, typeof(QuizResultFragment)));
				return;
			}
			if (nextItem != null)
			{
				NavigateTo(nextItem);
				return;
			}
			MessageDialog.Show(Context, Translations.Strings["Quiz"], Translations.Strings["No next question was found."]);
		}
	}
}
