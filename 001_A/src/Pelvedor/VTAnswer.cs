using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// One given answer to a survey question: either an open text answer or a chosen answer option
    /// with its order. VTHelper.CreateResultTable turns each into a row of the result.
    /// </summary>
    internal class VTAnswer : AMObject
    {
        /// <summary>
        /// Open answers leave AnswerOption null and Order at 0.
        /// </summary>
        public VTAnswer(VTQuestion question, string openAnswer)
        {
            Question = question;
            OpenAnswer = openAnswer;
        }

        /// <summary>
        /// Defaults the position to 1 when none is given.
        /// </summary>
        public VTAnswer(VTQuestion question, VTAnswerOption answerOption) : this(question, answerOption, 1)
        {
        }

        /// <summary>
        /// Option answers get an empty OpenAnswer rather than null.
        /// </summary>
        public VTAnswer(VTQuestion question, VTAnswerOption answerOption, int order)
        {
            Order = order;
            Question = question;
            AnswerOption = answerOption;
            OpenAnswer = string.Empty;
        }

        internal VTQuestion Question { get; set; }

        internal VTAnswerOption AnswerOption { get; set; }

        internal int Order { get; set; }

        internal string OpenAnswer { get; set; }
    }
}
