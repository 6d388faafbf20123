/*
 * Settable question type, question and answer options, plus MQT yielding VTAnswer items and DHT.
 */
using System.Collections.Generic;

namespace A
{
	internal interface IHT
	{
		Pelvedor.VTQuestionType QuestionType {
			get;
			set;
		}
		Pelvedor.VTQuestion Question {
			get;
			set;
		}
		List<VTAnswerOption> AnswerOptions {
			get;
			set;
		}
		IEnumerable<Pelvedor.VTAnswer> MQT();
		void DHT();
	}
}
