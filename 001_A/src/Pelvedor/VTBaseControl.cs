/*
 * Base screen for one voting question: it shows the question text and gives subclasses a container
 * for their answer widgets, while the question, its type and its options are held in
 * IVTQuestionTypeControl properties. Next asks VTHelper for the following item and then starts the
 * finish screen, starts the next question, or tells the user that an answer is required.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MitaDex;

namespace Pelvedor
{
	class VTBaseControl : DataWidgetBase<LinearLayout>, IVTQuestionTypeControl
	{
		ApplicationItem child;

		#region Properties

		protected LinearLayout Container
		{
			get
			{
				return linContainer;
			}
		}

		TextView tvQuestion;
		LinearLayout linContainer;

		#endregion

		#region LifeTime

		public VTBaseControl() : base(Resource.Layout.VTBasePageLayoutView, Resource.Id.pageContainerList)
		{
			// Every control is passed to VTHelper.UpdateQuestionTypeControl while it is being
			// constructed.
			VTHelper.UpdateQuestionTypeControl(this);
		}
		public VTBaseControl(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		#region Boilerplate initialization work

		protected override void Initialize()
		{
			base.Initialize();

			tvQuestion = this.FindView<TextView>(Resource.Id.tvQuestion);
			// Subclasses add their answer views to this layout through Container.
			linContainer = this.FindView<LinearLayout>(Resource.Id.LinMain);
		}

		#endregion

		#endregion

		#region Display related actions

		public override void OnStart()
		{
			base.OnStart();

			tvQuestion.SetNormalText(Question.Question, visibleIfTextEmpty: false);
		}
		public override void ApplyTheme()
		{
			base.ApplyTheme();

			tvQuestion.SetFont(ApplicationItem.Style);
			tvQuestion.SetTextColor(ApplicationItem.Style.BodyColor);
		}

		#endregion

		#region Question Type Control

		public VTQuestionType QuestionType { get; set; }
		public VTQuestion Question { get; set; }
		public List<VTAnswerOption> AnswerOptions { get; set; }

		/// <summary>
		/// Subclasses override this to report what the user chose.
		/// </summary>
		public virtual IEnumerable<VTAnswer> GetAnswers()
		{
			// Each control only has 1 question type
			return null;
		}

		public virtual void Next()
		{
			// The result is compared with the survey's server item: that item means the last
			// question is done, and null means VTHelper gave no next item.
			child = VTHelper.Next(this, this.ApplicationItem);

			if (child == VTHelper.FindServerItem(this.ApplicationItem))
			{
				StartActivity(VTHelper.CreateFinishView(this.ApplicationItem, typeof(VTFinishActivity)));
			}
			else if (child != null)
			{
				StartActivity(child);
			}
			else
			{
				DWAlertView.Show(Context, L.S[""], L.S["You must answer this question before continuing."]);
			}
		}

		#endregion
	}
}
