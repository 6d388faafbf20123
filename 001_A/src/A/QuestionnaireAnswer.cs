/*
 * Records one answer to a QuestionnaireQuestion, either as free text in OpenAnswer or as a chosen
 * QuestionnaireAnswerOption with an Order. The option constructors set OpenAnswer to an empty
 * string. The open-answer constructor leaves AnswerOption null and Order at 0.
 */
using Android.App;
using Pelvedor.DataModel;

namespace A
{
    sealed class QuestionnaireAnswer : AMObject
    {
        public QuestionnaireAnswer()
        { }

        /// <summary>
        /// Order stays 0 here, unlike the option constructors, whose default is 1.
        /// </summary>
        public QuestionnaireAnswer(QuestionnaireQuestion question, string openAnswer)
            : this()
        {
            this.Question = question;
            this.OpenAnswer = openAnswer;
        }

        /// <summary>
        /// Forwards with order 1, so an answer built with a single chosen option gets position 1.
        /// </summary>
        public QuestionnaireAnswer(QuestionnaireQuestion question, QuestionnaireAnswerOption answerOption)
            : this(question, answerOption, 1)
        { }

        public QuestionnaireAnswer(QuestionnaireQuestion question, QuestionnaireAnswerOption answerOption, int order)
            : this()
        {
            // OpenAnswer is set to an empty string rather than left null.
            this.Order = order;
            this.Question = question;
            this.AnswerOption = answerOption;
            this.OpenAnswer = string.Empty;
        }

        QuestionnaireQuestion question;
        internal QuestionnaireQuestion Question
        {
            get
            {
                return this.question;
            }
            set
            {
                this.question = value;
            }
        }

        QuestionnaireAnswerOption answerOption;
        internal QuestionnaireAnswerOption AnswerOption
        {
            get
            {
                return this.answerOption;
            }
            set
            {
                this.answerOption = value;
            }
        }

        int order;
        internal int Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
            }
        }

        string openAnswer;
        internal string OpenAnswer
        {
            get
            {
                return this.openAnswer;
            }
            set
            {
                this.openAnswer = value;
            }
        }
    }
}
