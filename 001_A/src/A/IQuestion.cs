using Newtonsoft.Json.Linq;
using Pelvedor;

namespace A
{
	#region interface

	/// <summary>
	/// One survey question, with its type, its text and its answer options.
	/// </summary>
	internal interface IQuestion
		{
			EDJ QuestionType { get; set; }


			BDJ Question { get; set; }

			System.Collections.Generic.List<SDJ> AnswerOptions { get; set; }

			System.Collections.Generic.IEnumerable<FDJ> GetAnswers();
			/// <summary>
			/// Clears the answers that were given.
			/// </summary>
			void Reset();
		}
	#endregion
}
