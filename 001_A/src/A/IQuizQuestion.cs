/*
 * Declares a quiz question with a type, MZC answer options, collected answers and a Reset method.
 */
using System.Collections.Generic;

namespace A
{
	internal interface IQuizQuestion
	{
		Pelvedor.VTQuestionType QuestionType { get; set; }

		Pelvedor.VTQuestion Question { get; set; }

		List<global::MZC> AnswerOptions { get; set; }

		IEnumerable<Pelvedor.VTAnswer> GetAnswers();

		void Reset();
	}
}
