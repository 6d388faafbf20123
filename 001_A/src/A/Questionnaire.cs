/*
 * Holds one questionnaire's settings, loaded from a CMSListContent entry: text fields, four
 * DateTimeOffset bounds, a multiple-submission flag and a SendResultTo string. The content
 * constructor first runs the parameterless one, so Questions and Answers are empty, non-null lists
 * before any field is read. LoadFromContent then copies the entry's fields. Nothing in this class
 * adds to Questions or Answers.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Pelvedor.DataModel;

namespace A
{
    sealed class Questionnaire : AMObject
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them directly.
        /// </summary>
        public Questionnaire()
        {
            this.Questions = new List<QuestionnaireQuestion>();
            this.Answers = new List<QuestionnaireAnswer>();
        }

        /// <summary>
        /// Null content leaves empty lists and default values in every other field, because
        /// LoadFromContent returns early.
        /// </summary>
        public Questionnaire(Pelvedor.CMSListContent content)
            : this()
        {
            this.LoadFromContent(content);
        }


        string name;
        internal string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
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

        string imageUrl;
        internal string ImageUrl
        {
            get
            {
                return this.imageUrl;
            }
            set
            {
                this.imageUrl = value;
            }
        }

        string introductionMessage;
        internal string IntroductionMessage
        {
            get
            {
                return this.introductionMessage;
            }
            set
            {
                this.introductionMessage = value;
            }
        }

        string thankYouMessage;
        internal string ThankYouMessage
        {
            get
            {
                return this.thankYouMessage;
            }
            set
            {
                this.thankYouMessage = value;
            }
        }

        string thankYouBackgroundImageUrl;
        internal string ThankYouBackgroundImageUrl
        {
            get
            {
                return this.thankYouBackgroundImageUrl;
            }
            set
            {
                this.thankYouBackgroundImageUrl = value;
            }
        }

        string sendResultTo;
        internal string SendResultTo
        {
            get
            {
                return this.sendResultTo;
            }
            set
            {
                this.sendResultTo = value;
            }
        }

        /// <summary>
        /// Until loaded, each DateTimeOffset field holds default(DateTimeOffset), which equals
        /// DateTimeOffset.MinValue.
        /// </summary>
        DateTimeOffset visibleFrom;
        internal DateTimeOffset VisibleFrom
        {
            get
            {
                return this.visibleFrom;
            }
            set
            {
                this.visibleFrom = value;
            }
        }

        DateTimeOffset visibleTill;
        internal DateTimeOffset VisibleTill
        {
            get
            {
                return this.visibleTill;
            }
            set
            {
                this.visibleTill = value;
            }
        }

        DateTimeOffset votingEnabledFrom;
        internal DateTimeOffset VotingEnabledFrom
        {
            get
            {
                return this.votingEnabledFrom;
            }
            set
            {
                this.votingEnabledFrom = value;
            }
        }

        DateTimeOffset votingEnabledTill;
        internal DateTimeOffset VotingEnabledTill
        {
            get
            {
                return this.votingEnabledTill;
            }
            set
            {
                this.votingEnabledTill = value;
            }
        }

        bool allowMultipleSubmissions;
        internal bool AllowMultipleSubmissions
        {
            get
            {
                return this.allowMultipleSubmissions;
            }
            set
            {
                this.allowMultipleSubmissions = value;
            }
        }

        /// <summary>
        /// The setter is internal, so callers can replace the whole list, including with null,
        /// which undoes the constructor's guarantee.
        /// </summary>
        List<QuestionnaireQuestion> questions;
        internal List<QuestionnaireQuestion> Questions
        {
            get
            {
                return this.questions;
            }
            set
            {
                this.questions = value;
            }
        }

        List<QuestionnaireAnswer> answers;
        internal List<QuestionnaireAnswer> Answers
        {
            get
            {
                return this.answers;
            }
            // Because the setter is private, outside code can change the list's contents but
            // cannot swap the list itself.
            private set
            {
                this.answers = value;
            }
        }

        void LoadFromContent(Pelvedor.CMSListContent content)
        {
            if(content == null)
            {
                return;
            }

            // Id, Name and Description come straight from the entry's properties. ImageUrl
            // receives ImageId as given.
            this.Id = content.Id;
            this.Name = content.Name;
            this.Description = content.Description;
            this.ImageUrl = content.ImageId;
            // The remaining fields are read by key through the entry's indexer and converted by
            // the Global DB helpers. What an absent key yields is decided by those helpers.
            this.VotingEnabledFrom = global::MitaDex.Global.DBDateTimeOffset(content[OJK.N(188169)]);
            this.VotingEnabledTill = global::MitaDex.Global.DBDateTimeOffset(content[OJK.N(188204)]);
            this.VisibleFrom = global::MitaDex.Global.DBDateTimeOffset(content[OJK.N(188239)]);
            this.VisibleTill = global::MitaDex.Global.DBDateTimeOffset(content[OJK.N(188262)]);
            this.AllowMultipleSubmissions = global::MitaDex.Global.DBBool(content[OJK.N(188285)]);
            this.IntroductionMessage = global::MitaDex.Global.DBString(content[OJK.N(188334)]);
            this.ThankYouMessage = global::MitaDex.Global.DBString(content[OJK.N(61287)]);
            this.ThankYouBackgroundImageUrl = global::MitaDex.Global.DBString(content[OJK.N(188363)]);
            this.SendResultTo = global::MitaDex.Global.DBString(content[OJK.N(188414)]);
        }
    }
}
