/*
 * Holds plain data objects for a voting feature: one recorded answer to a question, one selectable
 * answer option, and the voting model itself, all deriving from AMObject. The answer option and
 * the model can be filled from a CMSListContent entry. Id, name, order and image id are copied
 * directly, and the model's remaining fields are read from tagged content entries through
 * ValueConverter. A recorded answer links a question either to a chosen offered answer with an
 * order, or to free text. The model's constructors only create empty Questions and Answers lists
 * and never fill them.
 */
using System;
using System.Collections.Generic;
using Pelvedor;
using Pelvedor.DataModel;

namespace AM
{
    /// <summary>
    /// One response to a question, in one of two shapes: an offered answer with its order, or free
    /// text held in OpenAnswer.
    /// </summary>
    internal sealed class VotingWidgetQuestionAnswer : AMObject
    {		
	    private VotingWidgetQuestion question;
	    private VotingWidgetOfferedAnswer answerOption;
	    private int order;
	    private string openAnswer;

	    public VotingWidgetQuestionAnswer()
	    {
	    }

	    /// <summary>
	    /// Open-answer form. Only Question and OpenAnswer are set, so AnswerOption stays null and
	    /// Order stays 0.
	    /// </summary>
	    public VotingWidgetQuestionAnswer(VotingWidgetQuestion question, string openAnswer) : this()
	    {
			Question = question;
		    OpenAnswer = openAnswer;
	    }

	    /// <summary>
	    /// Chains to the three-argument constructor with order 1, so a single chosen option gets
	    /// order 1.
	    /// </summary>
	    public VotingWidgetQuestionAnswer(VotingWidgetQuestion question, VotingWidgetOfferedAnswer answerOption) : this(question, answerOption, 1)
	    {
		    
	    }

	    /// <summary>
	    /// OpenAnswer is set to an empty string rather than left null, so answers built from an
	    /// option carry a non-null OpenAnswer.
	    /// </summary>
	    public VotingWidgetQuestionAnswer(VotingWidgetQuestion question, VotingWidgetOfferedAnswer answerOption, int order) : this()
	    {
		    Order = order;
			Question = question;
		    AnswerOption = answerOption;
		    OpenAnswer = string.Empty;
	    }

	    internal VotingWidgetQuestion Question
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

	    internal VotingWidgetOfferedAnswer AnswerOption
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

    /// <summary>
    /// One selectable answer with a name, image and sort order. When built from content, these
    /// values and the Id come from a CMS list entry.
    /// </summary>
    internal sealed class VotingWidgetAnswerOption : AMObject
    {
	    private string name;
	    private string imageUrl;
	    private int order;

	    public VotingWidgetAnswerOption()
	    {
	    }

	    /// <summary>
	    /// Content must be non-null here, because Initialize reads content.Id without a null check.
	    /// </summary>
	    public VotingWidgetAnswerOption(CMSListContent content) : this()
	    {
			Initialize(content);
	    }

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

	    private void Initialize(CMSListContent content)
	    {
		    Id = content.Id;
		    Order = content.Order;
		    // ImageUrl receives the content's ImageId value unchanged; no address is built from
		    // it.
		    ImageUrl = content.ImageId;
		    Name = content.Name;
	    }
    }

	/// <summary>
	/// Voting widget model
	/// </summary>
	internal sealed class VotingWidgetModel : AMObject
	{
		private string name;
		private string description;
		private string imageUrl;
		private string introductionMessage;
		private string thankYouMessage;
		private string thankYouBackgroundImageUrl;
		private string sendResultTo;
		private DateTimeOffset visibleFrom;
		private DateTimeOffset visibleTill;
		private DateTimeOffset votingEnabledFrom;
		private DateTimeOffset votingEnabledTill;
		private bool allowMultipleSubmissions;
		private List<VotingWidgetQuestion> questions;

		/// <summary>
		/// Both lists exist before Initialize runs, so Questions and Answers are non-null with
		/// either constructor. Answers has a private setter and cannot be replaced from outside,
		/// while Questions can be reassigned and may then be null.
		/// </summary>
		public VotingWidgetModel()
		{
			Questions = new List<VotingWidgetQuestion>();
			Answers = new List<VotingWidgetQuestionAnswer>();
		}

		/// <summary>
		/// Calls this() first, so the lists are created even when content is null and Initialize
		/// returns early.
		/// </summary>
		public VotingWidgetModel(CMSListContent content) : this()
		{
			Initialize(content);
		}

		/// <summary>
		/// Name
		/// </summary>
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

		/// <summary>
		/// Description
		/// </summary>
		internal string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		/// <summary>
		/// ImageUrl
		/// </summary>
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

		/// <summary>
		/// Intro message
		/// </summary>
		internal string IntroductionMessage
		{
			get
			{
				return introductionMessage;
			}
			set
			{
				introductionMessage = value;
			}
		}

		/// <summary>
		/// Thank you message
		/// </summary>
		internal string ThankYouMessage
		{
			get
			{
				return thankYouMessage;
			}
			set
			{
				thankYouMessage = value;
			}
		}

		/// <summary>
		/// Background image url for thank you screen
		/// </summary>
		internal string ThankYouBackgroundImageUrl
		{
			get
			{
				return thankYouBackgroundImageUrl;
			}
			set
			{
				thankYouBackgroundImageUrl = value;
			}
		}

		/// <summary>
		/// Send results to
		/// </summary>
		internal string SendResultTo
		{
			get
			{
				return sendResultTo;
			}
			set
			{
				sendResultTo = value;
			}
		}

		/// <summary>
		/// When is the widget visible from
		/// </summary>
		internal DateTimeOffset VisibleFrom
		{
			get
			{
				return visibleFrom;
			}
			set
			{
				visibleFrom = value;
			}
		}

		/// <summary>
		/// Until when is the widget visible
		/// </summary>
		internal DateTimeOffset VisibleTill
		{
			get
			{
				return visibleTill;
			}
			set
			{
				visibleTill = value;
			}
		}

		/// <summary>
		/// When may the user vote
		/// </summary>
		internal DateTimeOffset VotingEnabledFrom
		{
			get
			{
				return votingEnabledFrom;
			}
			set
			{
				votingEnabledFrom = value;
			}
		}

		/// <summary>
		/// When may the user vote
		/// </summary>
		internal DateTimeOffset VotingEnabledTill
		{
			get
			{
				return votingEnabledTill;
			}
			set
			{
				votingEnabledTill = value;
			}
		}

		/// <summary>
		/// Indicating if multiple votes may be submitted by the device
		/// </summary>
		internal bool AllowMultipleSubmissions
		{
			get
			{
				return allowMultipleSubmissions;
			}
			set
			{
				allowMultipleSubmissions = value;
			}
		}

		/// <summary>
		/// List of questions
		/// </summary>
		internal List<VotingWidgetQuestion> Questions
		{
			get
			{
				return questions;
			}
			set
			{
				questions = value;
			}
		}

		/// <summary>
		/// List of answers
		/// </summary>
		internal List<VotingWidgetQuestionAnswer> Answers
		{
			get;
			private set;
		}

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="content"></param>
		private void Initialize(CMSListContent content)
		{
			// With null content, every field keeps its default: null strings, default
			// DateTimeOffset values and false for AllowMultipleSubmissions. Id is not set either.
			if (content == null)
			{
				return;
			}

			// Id, Name, Description and ImageId come from typed members of the content, while the
			// fields below come from its indexer with XmlTag keys.
			Id = content.Id;
			Name = content.Name;
			Description = content.Description;
			ImageUrl = content.ImageId;
			// The visibility window and voting window are read as four separate dates. No check is
			// made that a From value lies before its Till value, or that voting falls inside the
			// visible range. What a missing entry converts to depends on ValueConverter.
			VotingEnabledFrom = ValueConverter.ToDateTimeOffset(content[XmlTag.VotingEnabledFrom]);
			VotingEnabledTill = ValueConverter.ToDateTimeOffset(content[XmlTag.VotingEnabledTill]);
			VisibleFrom = ValueConverter.ToDateTimeOffset(content[XmlTag.VisibleFrom]);
			VisibleTill = ValueConverter.ToDateTimeOffset(content[XmlTag.VisibleTill]);

			// Messages, the thank-you background and the result recipient are read through
			// ValueConverter as text, in the same way as the flag above.
			AllowMultipleSubmissions = ValueConverter.ToBoolean(content[XmlTag.AllowMultipleSubmissions]);
			IntroductionMessage = ValueConverter.ToText(content[XmlTag.IntroductionMessage]);
			ThankYouMessage = ValueConverter.ToText(content[XmlTag.ThankYouMessage]);
			ThankYouBackgroundImageUrl = ValueConverter.ToText(content[XmlTag.ThankYouBackgroundImageUrl]);
			SendResultTo = ValueConverter.ToText(content[XmlTag.SendResultTo]);
		}
	}
}
