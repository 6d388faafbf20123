using Pelvedor.DataModel;

namespace Inspectie {
    /// <summary>
    ///     Each SurveyAnswer is a question answer for a  Survey .
    ///     They can be open answers or answers from a predefined list of answers defined in the AnswerOption
    /// </summary>
    internal sealed class SurveyAnswer : AMObject {
        /// <summary>
        ///     The question that is the base for this answer
        /// </summary>
        private SurveyQuestion _question;


        /// <summary>
        ///     The answer given by the user when the question type was "Choice"
        /// </summary>
        private SurveyAnswerOption _answerOption;

        /// <summary>
        ///     The valid order of this answer wrt to the others linked to the same Question
        /// </summary>
        private int _order;

        /// <summary>
        ///     The given answer if the question timpe was "Open"
        /// </summary>
        private string _openAnswer;

        /// <summary>
        /// All fields stay at their defaults here: null references and Order 0.
        /// </summary>
        public SurveyAnswer() {}

        /// <summary>
        /// An open answer leaves AnswerOption null and Order at 0, so neither marks it as a choice.
        /// </summary>
        public SurveyAnswer(SurveyQuestion question, string openAnswer) : this() {
            Question   = question;
            OpenAnswer = openAnswer;
        }

        /// <summary>
        /// When no order is given, a choice answer takes order 1.
        /// </summary>
        public SurveyAnswer(SurveyQuestion question, SurveyAnswerOption surveyAnswerOption) : this(question,
            surveyAnswerOption, 1) {}

        public SurveyAnswer(SurveyQuestion question, SurveyAnswerOption surveyAnswerOption, int order) : this() {
            Order        = order;
            Question     = question;
            AnswerOption = surveyAnswerOption;

            // A choice answer gets an empty OpenAnswer rather than null, so open text reads as
            // blank for these answers.
            OpenAnswer = string.Empty;
        }

        #region Properties

        internal SurveyQuestion Question {
            get { return _question; }
            set { _question = value; }
        }


        internal SurveyAnswerOption AnswerOption {
            get { return _answerOption; }
            set { _answerOption = value; }
        }

        internal int Order {
            get { return _order; }
            set { _order = value; }
        }

        internal string OpenAnswer {
            get { return _openAnswer; }
            set { _openAnswer = value; }
        }

        #endregion
    }
}
