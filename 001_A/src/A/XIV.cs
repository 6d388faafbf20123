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

	/// <summary>
	/// Quiz question: type, text and a list of answer options, with Reset to clear its state.
	/// </summary>
	internal interface XIV {
		PIV QuestionType { get; set; }
		AIV Question { get; set; }
		List<WIV> AnswerOptions { get; set; }

		IEnumerable<OIV> RSV();
		void Reset();
	}

	internal enum XJI {
		I,
		V,
		G
	}
}
