/*
 * Question contract that holds a VTQuestion, its type and its answer options, yields VTAnswer
 * values through GetAnswers, and clears through Reset.
 */
using Newtonsoft.Json.Linq;
using Pelvedor;

namespace A
{
	#region interface

	internal interface IQuestion
		{
			Pelvedor.VTQuestionType QuestionType { get; set; }


			Pelvedor.VTQuestion Question { get; set; }

			System.Collections.Generic.List<global::MZC> AnswerOptions { get; set; }

			System.Collections.Generic.IEnumerable<Pelvedor.VTAnswer> GetAnswers();
			void Reset();
		}
	#endregion
}
