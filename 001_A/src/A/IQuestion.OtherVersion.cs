using System.Collections.Generic;

namespace A
{
    /// <summary>
    ///     Interface indicating when something has a similar structure to a question in the Question engine - a QuestionType
    ///     indicates what answers to hope for, and the answer fields provide the support for filling in any choices
    /// </summary>
    internal interface IQuestion
    {
        /// <summary>
        /// The question type decides which answers are expected.
        /// </summary>
        DLN QuestionType { get; set; }
        /// <summary>
        /// Text of the question.
        /// </summary>
        SLN Question { get; set; }
        /// <summary>
        /// Possible answers.
        /// </summary>
        List<YLN> AnswerOptions { get; set; }
        // Retrieve the unique Ids of any associated applicationitems
        System.Collections.Generic.IEnumerable<XLN> GetApplicationItemIds();
        // Set the time that the object was last selected
        void MarkSelected();
    }
}
