/*
 * Describes one questionnaire question loaded from a CMSListContent entry, with an optional back
 * reference to its Questionnaire. Both content constructors chain through the parameterless one,
 * so AnswerOptions is already an empty list before LoadFromContent copies the entry's fields. The
 * question type is read only as the Guid QuestionTypeID. The QuestionType object and the
 * AnswerOptions contents are left for callers to set.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Pelvedor.DataModel;

namespace A
{
    sealed class QuestionnaireQuestion : AMObject
    {
        public QuestionnaireQuestion()
        {
            this.AnswerOptions = new List<QuestionnaireAnswerOption>();
        }

        /// <summary>
        /// Forwards with a null survey, so Survey stays null.
        /// </summary>
        public QuestionnaireQuestion(Pelvedor.CMSListContent content)
            : this(content, null)
        { }

        public QuestionnaireQuestion(Pelvedor.CMSListContent content, Questionnaire survey)
            : this()
        {
            this.LoadFromContent(content, survey);
        }

        Questionnaire survey;
        internal Questionnaire Survey
        {
            get
            {
                return this.survey;
            }
            set
            {
                this.survey = value;
            }
        }

        /// <summary>
        /// Not touched by LoadFromContent; it stays null until a caller assigns it.
        /// </summary>
        QuestionnaireQuestionType questionType;
        internal QuestionnaireQuestionType QuestionType
        {
            get
            {
                return this.questionType;
            }
            set
            {
                this.questionType = value;
            }
        }

        List<QuestionnaireAnswerOption> answerOptions;
        internal List<QuestionnaireAnswerOption> AnswerOptions
        {
            get
            {
                return this.answerOptions;
            }
            // Replacing the list here discards the empty list created by the constructor, and null
            // is accepted.
            set
            {
                this.answerOptions = value;
            }
        }

        Guid questionTypeId;
        internal Guid QuestionTypeID
        {
            get
            {
                return this.questionTypeId;
            }
            set
            {
                this.questionTypeId = value;
            }
        }

        string name;
        internal string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        string question;
        internal string Question
        {
            get
            {
                return this.question;
            }
            set
            {
                this.question = value;
            }
        }

        string description;
        internal string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        int order;
        internal int Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
            }
        }

        string imageUrl;
        internal string ImageUrl
        {
            get
            {
                return imageUrl;
            }
            set
            {
                imageUrl = value;
            }
        }

        string listenUrl;
        internal string ListenUrl
        {
            get
            {
                return listenUrl;
            }
            set
            {
                listenUrl = value;
            }
        }

        string purcahseUrl;
        internal string PurcahseUrl
        {
            get
            {
                return purcahseUrl;
            }
            set
            {
                purcahseUrl = value;
            }
        }

        string videoUrl;
        internal string VideoUrl
        {
            get
            {
                return videoUrl;
            }
            set
            {
                videoUrl = value;
            }
        }

        /// <summary>
        /// content is dereferenced without a check and must not be null. A null survey leaves
        /// Survey unchanged, which on a freshly built object means null.
        /// </summary>
        void LoadFromContent(Pelvedor.CMSListContent content, Questionnaire survey)
        {
            if(survey != null)
            {
                this.Survey = survey;
            }
            this.Id = content.Id;
            this.Order = content.Order;
            this.ImageUrl = content.ImageId;
            this.Name = content.Name;
            this.Description = content.Description;
            // The question text comes from its own keyed field, separate from Name and
            // Description, which come from the entry's properties.
            Question = global::MitaDex.Global.DBString(content[OJK.N(188103)]);
            ListenUrl = global::MitaDex.Global.DBString(content[OJK.N(187982)]);
            PurcahseUrl = global::MitaDex.Global.DBString(content[OJK.N(188001)]);
            VideoUrl = global::MitaDex.Global.DBString(content[OJK.N(188014)]);
            // Only the Guid is stored; no QuestionnaireQuestionType is looked up or created here.
            QuestionTypeID = global::MitaDex.Global.DBGuid(content[OJK.N(188120)]);
        }
    }
}
