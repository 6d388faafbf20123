/*
 * Holds one answer to a survey question, either as free text or as a chosen answer option with a
 * position. Each constructor chains to the parameterless one and sets only the properties that
 * kind of answer uses.
 */
using System;

namespace A
{
    internal sealed class QuestionAnswer : Pelvedor.DataModel.AMObject
    {
        public QuestionAnswer ()
        {
        }

        public QuestionAnswer (SurveyQuestion aQuest, String aText)
            : this ()
        {
            Question = aQuest;
            OpenAnswer = aText;
        }

        /// <summary>
        /// An answer option given without an order gets order 1.
        /// </summary>
        public QuestionAnswer (SurveyQuestion aQuest, AnswerOption aAnswerOption)
            : this (aQuest, aAnswerOption, 1)
        {               
        }

        public QuestionAnswer (SurveyQuestion aQuest, AnswerOption aAnswerOption, int aOrder)
            : this ()
        {
            Order = aOrder;
            Question = aQuest;
            AnswerOption = aAnswerOption;
            OpenAnswer = string.Empty;
        }

        internal SurveyQuestion Question { get; set; }

        internal AnswerOption AnswerOption { get; set; }

        internal int Order { get; set; }

        internal String OpenAnswer { get; set; }
    }
}
