/*
 * Holds a single answer to a question, recorded either as free text or as a chosen answer option
 * with an order; the constructors decide which of these is filled in, and the properties simply
 * read and write the backing fields.
 */
using Pelvedor.DataModel;
namespace A
{
    /// <summary>
    /// Class which holds answers for questionnaires.
    /// </summary>
    
    internal sealed class BMK : AMObject
    {
        /// <summary>
        /// Question object.
        /// </summary>
        private Pelvedor.VTQuestion question;
        
        /// <summary>
        /// Answer option
        /// </summary>
        private global::MZC answerOption;

        /// <summary>
        /// Order
        /// </summary>
        private int order;

        /// <summary>
        /// Open answer.
        /// </summary>
        private string openAnswer;
        
        /// <summary>
        /// Leaves every field at its default, meaning null references and an order of 0.
        /// </summary>
        public BMK()
        {
        }
        
        /// <summary>
        /// Free-text form: AnswerOption stays null and Order stays 0, since neither is assigned
        /// here.
        /// </summary>
        public BMK(Pelvedor.VTQuestion question, string openAnswer) : this ()
        {
            Question = question;
            OpenAnswer = openAnswer;
        }
        
        /// <summary>
        /// Option form without an explicit order, which passes an order of 1 to the three-argument
        /// constructor.
        /// </summary>
        public BMK(Pelvedor.VTQuestion question, global::MZC answerOption) : this (question, answerOption, 1)
        {
        }
        
        public BMK (Pelvedor.VTQuestion question, global::MZC answerOption, int order) : this ()
        {
            Order = order;
            Question = question;
            AnswerOption = answerOption;
            // Sets OpenAnswer to an empty string rather than leaving it null, so option answers
            // still carry a non-null text value.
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
