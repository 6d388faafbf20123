using Pelvedor;
using Pelvedor.DataModel;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Question model holding its type, text and answer options.
    /// </summary>
    internal interface CEW
    {
        TEW QuestionType { get; set; }
        OEW Question { get; set; }
        List<MEW> AnswerOptions { get; set; }

        IEnumerable<ZEW> UJW();

        void YEW();
    }
}
