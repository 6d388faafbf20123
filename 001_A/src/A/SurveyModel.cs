/*
 * Defines two in-memory survey records, a question and one recorded answer to it, both deriving
 * from AMObject. A SurveyQuestion is built from a CMSListContent item: its constructor copies the
 * item's standard fields and reads further values by keyed lookup, converting them with DBString
 * and DBGuid. A SurveyAnswer links a question either to one chosen MZC option with a position, or
 * to free text.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
namespace A
{
    /// <summary>
    /// Which constructor is used decides whether the answer carries an option and order or only
    /// open text.
    /// </summary>
    internal sealed class SurveyAnswer : Pelvedor.DataModel.AMObject
    {
        #region Fields

        private SurveyQuestion question;
        private global::MZC answerOption;
        private int order;
        private string openAnswer;

        #endregion
        public SurveyAnswer() { }
        /// <summary>
        /// AnswerOption stays null and Order stays 0 here, so an open-text answer has no option or
        /// position.
        /// </summary>
        public SurveyAnswer(SurveyQuestion question, string openAnswer)
            : this()
        {
            Question = question;
            OpenAnswer = openAnswer;
        }
        /// <summary>
        /// Chains with order 1, so an option answer without an explicit order takes the first
        /// position.
        /// </summary>
        public SurveyAnswer(SurveyQuestion question, global::MZC answerOption)
            : this(question, answerOption, 1) { }
        public SurveyAnswer(SurveyQuestion question, global::MZC answerOption, int order)
            : this()
        {
            Order = order;
            Question = question;
            AnswerOption = answerOption;
            // Option answers get an empty OpenAnswer rather than null, so callers reading
            // OpenAnswer on them see "" instead of null.
            OpenAnswer =string.Empty;
        }

        #region Properties

        internal SurveyQuestion Question
        {
            get { return question; }
            set { question = value; }
        }

        internal global::MZC AnswerOption
        {
            get { return answerOption; }
            set { answerOption = value; }
        }

        internal int Order
        {
            get { return order; }
            set { order = value; }
        }

        internal string OpenAnswer
        {
            get { return openAnswer; }
            set { openAnswer = value; }
        }

        #endregion
    }
    internal sealed class SurveyQuestion : Pelvedor.DataModel.AMObject
    {
        #region Fields

        private Pelvedor.VTSurvey survey;
        private Pelvedor.VTQuestionType questionType;
        private List<global::MZC> answerOptions;
        private Guid questionTypeId;
        private string name;
        private string question;
        private string description;
        private int order;
        private string imageUrl;
        private string listenUrl;
        private string purchaseUrl;
        private string videoUrl;

        #endregion
        public SurveyQuestion()
        {
            // Every other constructor chains through this one, so AnswerOptions is a non-null
            // empty list after construction; loading from content never fills it.
            AnswerOptions = new List<global::MZC>();
        }

        /// <summary>
        /// Passes a null survey, so Load leaves Survey unset.
        /// </summary>
        public SurveyQuestion(Pelvedor.CMSListContent content)
            : this(content, null)
        { }

        public SurveyQuestion(Pelvedor.CMSListContent content, Pelvedor.VTSurvey survey)
            : this()
        {
            // Load dereferences content without a check, so a null content makes this constructor
            // throw NullReferenceException.
            Load(content, survey);
        }
        #region Properties

        internal Pelvedor.VTSurvey Survey
        {
            get { return survey; }
            set { survey = value; }
        }

        internal Pelvedor.VTQuestionType QuestionType
        {
            get { return questionType; }
            set { questionType = value; }
        }

        internal List<global::MZC> AnswerOptions
        {
            get { return answerOptions; }
            set { answerOptions = value; }
        }

        internal Guid QuestionTypeID
        {
            get { return questionTypeId; }
            set { questionTypeId = value; }
        }

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal string Question
        {
            get { return question; }
            set { question = value; }
        }

        internal string Description
        {
            get { return description; }
            set { description = value; }
        }

        internal int Order
        {
            get { return order; }
            set { order = value; }
        }

        internal string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }

        internal string ListenUrl
        {
            get { return listenUrl; }
            set { listenUrl = value; }
        }

        internal string PurcahseUrl
        {
            get { return purchaseUrl; }
            set { purchaseUrl = value; }
        }

        internal string VideoUrl
        {
            get { return videoUrl; }
            set { videoUrl = value; }
        }
        #endregion

        private void Load(Pelvedor.CMSListContent content, Pelvedor.VTSurvey survey)
        {
            // The null check means a null survey never overwrites Survey; on a new object it
            // simply stays null.
            if (survey != null)
            {
                Survey = survey;
            }
            Id = content.Id;
            Order = content.Order;
            ImageUrl = content.ImageId;
            Name = content.Name;
            Description = content.Description;
            // These fields come from keyed lookups on content rather than its typed members, each
            // passed through DBString or DBGuid for conversion. Only the type id is read, and the
            // QuestionType object is left unset.
            Question = global::MitaDex.Global.DBString(content[BIN.N(581227)]);
            ListenUrl = global::MitaDex.Global.DBString(content[BIN.N(581106)]);
            PurcahseUrl = global::MitaDex.Global.DBString(content[BIN.N(581125)]);
            VideoUrl = global::MitaDex.Global.DBString(content[BIN.N(581138)]);
            QuestionTypeID = global::MitaDex.Global.DBGuid(content[BIN.N(581244)]);
        }
    }



}
