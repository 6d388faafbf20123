/*
 * One selectable option of a question, filled from a CMSListContent entry. It holds an id, name,
 * image, description, three URL strings, a long description, the Guid of its question and an
 * Order. The content constructor runs the empty constructor first and then LoadFromContent. The
 * parameterless constructor leaves every field at its default.
 */
using System;
using Android.App;
using Pelvedor.DataModel;

namespace A
{
    sealed class QuestionnaireAnswerOption : AMObject
    {
        public QuestionnaireAnswerOption()
        { }

        /// <summary>
        /// LoadFromContent reads content without a null check, so null content throws
        /// NullReferenceException here.
        /// </summary>
        public QuestionnaireAnswerOption(Pelvedor.CMSListContent content)
            : this()
        {
            this.LoadFromContent(content);
        }


        /// <summary>
        /// Refers to its question by Guid only, whereas QuestionnaireAnswer holds the question
        /// object itself.
        /// </summary>
        Guid questionId;
        internal Guid QuestionId
        {
            get
            {
                return this.questionId;
            }
            set
            {
                this.questionId = value;
            }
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

        string listenUrl;
        internal string ListenUrl
        {
            get
            {
                return this.listenUrl;
            }
            set
            {
                this.listenUrl = value;
            }
        }

        string purcahseUrl;
        internal string PurcahseUrl
        {
            get
            {
                return this.purcahseUrl;
            }
            set
            {
                this.purcahseUrl = value;
            }
        }

        string videoUrl;
        internal string VideoUrl
        {
            get
            {
                return this.videoUrl;
            }
            set
            {
                this.videoUrl = value;
            }
        }
        string longDescription;
        internal string LongDescription
        {
            get
            {
                return this.longDescription;
            }
            set
            {
                this.longDescription = value;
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

        void LoadFromContent(Pelvedor.CMSListContent content)
        {
            this.Id = content.Id;
            this.Name = content.Name;
            this.ImageUrl = content.ImageId;
            this.Description = content.Description;
            // These three URL fields use the same keys that QuestionnaireQuestion.LoadFromContent
            // reads, so both types take them from identically named entry fields.
            ListenUrl = global::MitaDex.Global.DBString(content[OJK.N(187982)]);
            PurcahseUrl = global::MitaDex.Global.DBString(content[OJK.N(188001)]);
            VideoUrl = global::MitaDex.Global.DBString(content[OJK.N(188014)]);
            LongDescription = global::MitaDex.Global.DBString(content[OJK.N(188031)]);
            // QuestionId is converted from a keyed entry value by DBGuid. Order is copied directly
            // from the entry's Order property.
            QuestionId = global::MitaDex.Global.DBGuid(content[OJK.N(188062)]);
            Order = content.Order;
        }
    }
}
