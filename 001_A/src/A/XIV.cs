/*
 * Declares enums of eight and three members, and an interface for a question with its answer
 * options.
 */
using System.Collections.Generic;

namespace A {
	internal enum XOV {
		I,
		V,
		G,
		T,
		J,
		O,
		W,
		Q
	}

	internal interface XIV {
		Pelvedor.VTQuestionType QuestionType { get; set; }
		Pelvedor.VTQuestion Question { get; set; }
		/// <summary>
		/// The global:: prefix resolves MZC from the global namespace rather than from namespace A.
		/// </summary>
		List<global::MZC> AnswerOptions { get; set; }

		IEnumerable<Pelvedor.VTAnswer> RSV();
		void Reset();
	}

	internal enum XJI {
		I,
		V,
		G
	}
}
