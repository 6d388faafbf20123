using System.Collections.Generic;

namespace A
{
	internal interface IHT
	{
		SHT QuestionType {
			get;
			set;
		}
		CHT Question {
			get;
			set;
		}
		List<YHT> AnswerOptions {
			get;
			set;
		}
		/// <summary>
		/// Returns a lazy sequence, which may be re-evaluated on each enumeration.
		/// </summary>
		IEnumerable<UHT> MQT();
		void DHT();
	}
}
