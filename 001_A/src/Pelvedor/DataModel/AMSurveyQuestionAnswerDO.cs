/*
 * Holds one answer to a survey question, either as free text or as a chosen answer option with an
 * order.
 */
using System;

namespace Pelvedor.DataModel
{
	internal sealed class AMSurveyQuestionAnswerDO : AMObject
	{
	    public AMSurveyQuestionAnswerDO()
	    {
	    }

	    /// <summary>
	    /// Order stays 0 and AnswerOption stays null here.
	    /// </summary>
	    public AMSurveyQuestionAnswerDO(AMSurveyQuestionDO question, string openAnswer)
			:this()
	    {
	        Question = question;
	        OpenAnswer = openAnswer;
	    }

		/// <summary>
		/// Delegates with an order of 1.
		/// </summary>
		public AMSurveyQuestionAnswerDO(AMSurveyQuestionDO question, AMQuestionAnswerOptionDO answerOption) :this(question, answerOption, 1)
		{
		}

		public AMSurveyQuestionAnswerDO(AMSurveyQuestionDO question, AMQuestionAnswerOptionDO answerOption, int order)
			:this()
		{
			Order = order;
			Question = question;
			AnswerOption = answerOption;
			// Option answers get an empty string, not null, for OpenAnswer.
			OpenAnswer = String.Empty;
		}

		internal AMSurveyQuestionDO Question { get; set; }
		internal AMQuestionAnswerOptionDO AnswerOption { get; set; }
		internal int Order { get; set; }
		internal string OpenAnswer { get; set; }
	}
}
