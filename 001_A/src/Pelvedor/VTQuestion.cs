using MitaDex;
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
using CMSListContentCollection = Pelvedor.CMSList;
using CMSListContent = Pelvedor.CMSListContent;

namespace Pelvedor
{
    /// <summary>
    /// Encapsulates a survey question object.
    /// </summary>
    internal class VTQuestion : AMObject
    {

        /// <summary>
        /// Set only when a survey is passed to the constructor; questions built from content alone
        /// keep a null survey, and VTHelper.Next reads this back to find the sibling questions.
        /// </summary>
        internal VTSurvey Survey { get; set; }

        internal VTQuestionType QuestionType { get; set; }

        internal List<VTAnswerOption> AnswerOptions { get; set; }

        /// <summary>
        /// Read from the "VotingQuestionTypeId__id" field; it is used both to match the
        /// QuestionType and to pick the control item that shows this question.
        /// </summary>
        internal Guid QuestionTypeID { get; set; }

        internal string Name { get; set; }

        internal string Question { get; set; }

        internal string Description { get; set; }

        /// <summary>
        /// Initially the content order; VTHelper.RetrieveQuestions overwrites it with a zero-based
        /// position so that Next can step by exactly one.
        /// </summary>
        internal int Order { get; set; }

        /// <summary>
        /// Gets or sets the URL to associated image to the question.
        /// </summary>
        internal string ImageUrl { get; set; }

        internal string ListenUrl { get; set; }

        internal string PurcahseUrl { get; set; }

        internal string VideoUrl { get; set; }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public VTQuestion() : base()
        {
            // Starts empty so that callers can enumerate options even before VTHelper assigns the
            // matching list.
            AnswerOptions = new List<VTAnswerOption>();
        }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="content">The question content</param>
        public VTQuestion(CMSListContent content) : this(content, null)
        {

        }
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="content">The question content</param>
        /// <param name="survey">The associated survey</param>
        public VTQuestion(CMSListContent content, VTSurvey survey) : this()
        {
            ProcessContent(content, survey);
        }

        /// <summary>
        /// Populates the properties based on the content
        /// </summary>
        /// <param name="content">The content to process</param>
        /// <param name="survey">The survey being processed</param>
        /// <remarks>This method is used in place of specifying an overloaded constructor as parameter order makes the calls more readible, even if a bit longwinded</remarks>
        private void ProcessContent(CMSListContent content, VTSurvey survey)
        {
            if (survey != null)
            {
                Survey = survey;
            }

            // The content field "BuyUrl" fills PurcahseUrl, so the property name and the content
            // key differ.
            this.Id = content.Id;
            this.Order = content.Order;
            this.ImageUrl = content.ImageId;
            this.Name = content.Name;
            this.Description = content.Description;
            this.Question = Global.DBString(content["Question"]);
            this.ListenUrl = Global.DBString(content["ListenUrl"]);
            this.PurcahseUrl = Global.DBString(content["BuyUrl"]);
            this.VideoUrl = Global.DBString(content["VideoUrl"]);
            this.QuestionTypeID = Global.DBGuid(content["VotingQuestionTypeId__id"]);
        }
    }
}
