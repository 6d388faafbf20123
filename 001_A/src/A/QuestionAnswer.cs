/*
 * Stores one answer to a question as properties backed by private fields. A text answer sets only
 * the question and its open text. An option answer sets the question, the option, an order and an
 * empty open text, and every constructor chains to the parameterless one.
 */
using Pelvedor.DataModel;

namespace A
{
    sealed class QuestionAnswer : AMObject
    {
        Pelvedor.VTQuestion question;

        global::MZC answerOption;

        int order;

        string openAnswer;

        public QuestionAnswer()
        {
        }

        /// <summary>
        /// AnswerOption stays null and Order stays 0 here, since only the question and the text are
        /// set.
        /// </summary>
        public QuestionAnswer(Pelvedor.VTQuestion question, string openAnswer) : this()
        {
            Question = question;
            OpenAnswer = openAnswer;
        }

        /// <summary>
        /// Passes 1 as the order, so an option answer made without an order sits at position 1.
        /// </summary>
        public QuestionAnswer(Pelvedor.VTQuestion question, global::MZC answerOption) : this(question, answerOption, 1)
        {
        }

        public QuestionAnswer(Pelvedor.VTQuestion question, global::MZC answerOption, int order) : this()
        {
            Order = order;
            Question = question;
            AnswerOption = answerOption;
            // Option answers get an empty open text rather than leaving it null.
            OpenAnswer = string.Empty;
        }

        internal Pelvedor.VTQuestion Question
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

        internal global::MZC AnswerOption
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
