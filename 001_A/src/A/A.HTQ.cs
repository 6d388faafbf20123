/*
 * Declares a question view model holding question, type and options, with selected-answer
 * retrieval and reset.
 */
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	internal interface IQuestionViewModel
	{
		VTQuestionType QuestionType { get; set; }
		VTQuestion Question { get; set; }
		List<VTAnswerOption> AnswerOptions { get; set; }
		IEnumerable<VTAnswer> GetSelectedAnswers();
		void ResetAnswers();
	}
}
