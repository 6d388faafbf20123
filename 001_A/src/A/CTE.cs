/*
 * Groups a Pelvedor question, its question type and a settable list of MZC answer options; YWL
 * yields Pelvedor answers and EPL returns nothing.
 */
using System.Collections.Generic;

namespace A
{
    internal interface CTE
    {
        Pelvedor.VTQuestion Question
        {
            get;
            set;
        }

        List<global::MZC> AnswerOptions
        {
            get;
            set;
        }

        Pelvedor.VTQuestionType QuestionType
        {
            get;
            set;
        }

        IEnumerable<Pelvedor.VTAnswer> YWL ();
        void EPL ();
    }
}
