using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Holds one question with its answer options and reports which answers are currently selected.
	/// </summary>
	internal interface IQuestionViewModel
	{
		IFI QuestionType { get; set; }
		AFI Question { get; set; }
		List<QFI> AnswerOptions { get; set; }
		IEnumerable<MFI> GetSelectedAnswers();
		void ResetAnswers();
	}
}
