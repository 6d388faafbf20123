/*
 * Holds a question, its type and a settable list of answer options typed as the global-namespace
 * MZC.
 */
using Pelvedor;
using Pelvedor.DataModel;
using System.Collections.Generic;

namespace A
{
    internal interface CEW
    {
        Pelvedor.VTQuestionType QuestionType { get; set; }
        Pelvedor.VTQuestion Question { get; set; }
        List<global::MZC> AnswerOptions { get; set; }

        IEnumerable<Pelvedor.VTAnswer> UJW();

        void YEW();
    }
}
