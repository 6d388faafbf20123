using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Quiz question with its answer options.
	/// </summary>
	internal interface IQuizQuestion
	{
		XAU QuestionType { get; set; }

		QAU Question { get; set; }

		List<MAU> AnswerOptions { get; set; }

		IEnumerable<KAU> GetAnswers();

		/// <summary>
		/// Clears the given answers.
		/// </summary>
		void Reset();
	}
}
