/*
 * Holds one answer to a form question, either as free text or as a chosen answer option with an
 * order value; every property simply reads or writes its private field.
 */
namespace Pelvedor.Forms
{
    using Pelvedor.DataModel;

    internal sealed class QuestionAnswer : AMObject
	{
		private FormQuestion question;

		private FormAnswerOption answerOption;

		private int order;

        private string openAnswer;

        public QuestionAnswer()
        {
        }

		/// <summary>
		/// Free-text answer: AnswerOption stays null and Order stays 0.
		/// </summary>
		public QuestionAnswer(FormQuestion question, string openAnswer) : this()
		{
			Question = question;
			OpenAnswer = openAnswer;
		}

		/// <summary>
		/// Chains with an order of 1.
		/// </summary>
		public QuestionAnswer(FormQuestion question, FormAnswerOption answerOption) : this(question, answerOption, 1)
		{
		}

		public QuestionAnswer(FormQuestion question, FormAnswerOption answerOption, int order) : this()
		{
			Order = order;
			Question = question;
			AnswerOption = answerOption;
			// Option answers get an empty OpenAnswer rather than null.
			OpenAnswer = string.Empty;
		}

		internal FormQuestion Question
		{
			get
			{
				return question;
			}
			set
			{
				question = value;
			}
		}

		internal FormAnswerOption AnswerOption
		{
			get
			{
				return answerOption;
			}
			set
			{
				answerOption = value;
			}
		}

		internal int Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}

		internal string OpenAnswer
		{
			get
			{
				return openAnswer;
			}
			set
			{
				openAnswer = value;
			}
		}
	}
}
