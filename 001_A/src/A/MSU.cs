/*
 * Holds one status record as plain mutable data, where each public property reads and writes one
 * private field with no validation, conversion or derived values. The timestamp and the reply
 * identifiers stay as strings, while the identifier and the retweet count also exist as numbers.
 */
namespace A
{
    #region MSU

    /// <summary>
    /// The lowercase, underscore-separated property names are the only public member names, and the
    /// camel-case fields behind them are private, so any code that matches members by name sees the
    /// property names.
    /// </summary>
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class MSU
    {
        #region Private Variables

        private string createdAt;

        private long statusId;

        private string statusIdText;

        private string statusText;

        private string statusSource;

        private bool isTruncated;

        private string replyToStatusId;

        private string replyToUserId;

        private string replyToScreenName;

        private Pelvedor.User author;

        private long retweetCount;

        private Pelvedor.RetweetedEntities statusEntities;

        private bool isRetweeted;

        #endregion

        #region Constructors

        /// <summary>
        /// This constructor is parameterless and empty, so an instance can be created first and
        /// then filled property by property. Every field starts at its default: null, 0 or false.
        /// </summary>
        public MSU()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The value is kept as the raw string and nothing here parses it into a date, so ordering
        /// or comparing by time needs parsing elsewhere.
        /// </summary>
        public string created_at
        {
            get
            {
                return this.createdAt;
            }

            set
            {
                this.createdAt = value;
            }
        }

        /// <summary>
        /// id and id_str are independent, so setting one does not update the other, and a record
        /// can hold a number and a string that disagree.
        /// </summary>
        public long id
        {
            get
            {
                return this.statusId;
            }

            set
            {
                this.statusId = value;
            }
        }

        public string id_str
        {
            get
            {
                return this.statusIdText;
            }

            set
            {
                this.statusIdText = value;
            }
        }

        public string text
        {
            get
            {
                return this.statusText;
            }

            set
            {
                this.statusText = value;
            }
        }

        public string source
        {
            get
            {
                return this.statusSource;
            }

            set
            {
                this.statusSource = value;
            }
        }

        public bool truncated
        {
            get
            {
                return this.isTruncated;
            }

            set
            {
                this.isTruncated = value;
            }
        }

        /// <summary>
        /// The reply fields are strings only, with no numeric twin, and stay null when never set.
        /// </summary>
        public string in_reply_to_status_id_str
        {
            get
            {
                return this.replyToStatusId;
            }

            set
            {
                this.replyToStatusId = value;
            }
        }

        public string in_reply_to_user_id_str
        {
            get
            {
                return this.replyToUserId;
            }

            set
            {
                this.replyToUserId = value;
            }
        }

        public string in_reply_to_screen_name
        {
            get
            {
                return this.replyToScreenName;
            }

            set
            {
                this.replyToScreenName = value;
            }
        }

        public Pelvedor.User user
        {
            get
            {
                return this.author;
            }

            set
            {
                this.author = value;
            }
        }

        public long retweet_count
        {
            get
            {
                return this.retweetCount;
            }

            set
            {
                this.retweetCount = value;
            }
        }

        /// <summary>
        /// This stays null until assigned, since no empty default object is created.
        /// </summary>
        public Pelvedor.RetweetedEntities entities
        {
            get
            {
                return this.statusEntities;
            }

            set
            {
                this.statusEntities = value;
            }
        }

        public bool retweeted
        {
            get
            {
                return this.isRetweeted;
            }

            set
            {
                this.isRetweeted = value;
            }
        }
        #endregion
    }

    #endregion
}
