using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A question with its answer options and question type.
    /// </summary>
    internal interface CTE
    {
        RMO Question
        {
            get;
            set;
        }

        List<AMO> AnswerOptions
        {
            get;
            set;
        }

        TMO QuestionType
        {
            get;
            set;
        }

        IEnumerable<Pelvedor.VTAnswer> YWL ();
        void EPL ();
    }
}
