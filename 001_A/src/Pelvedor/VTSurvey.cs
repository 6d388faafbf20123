using MitaDex;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using CMSListContent = Pelvedor.CMSListContent;

namespace Pelvedor
{
    /// <summary>
    /// Encapsulates a CMSList object to be processed by VTHelper.
    /// </summary>
    internal class VTSurvey : AMObject
    {

        /// <summary>
        /// Gets or sets the name of the poll.
        /// </summary>
        internal String Name { get; set; }

        /// <summary>
        /// Gets or sets the poll description.
        /// </summary>
        internal string Description { get; set; }

        /// <summary>
        /// Gets or sets the URL to associated image to the survey.
        /// </summary>
        internal string ImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the survey introduction message.
        /// </summary>
        internal String IntroductionMessage { get; set; }

        /// <summary>
        /// Read from "ThankYouMessage"; the background comes from the "ThankYouBackgroundImageId"
        /// field even though the property is named as a URL.
        /// </summary>
        internal String ThankYouMessage { get; set; }

        internal String ThankYouBackgroundImageUrl { get; set; }

        internal String SendResultTo { get; set; }

        /// <summary>
        /// Gets or sets the date from which the survey will be visible in the app.
        /// </summary>
        internal DateTimeOffset VisibleFrom { get; set; }

        /// <summary>
        /// Gets or sets the date to which the survey will be visible in the app.
        /// </summary>
        internal DateTimeOffset VisibleTill { get; set; }

        /// <summary>
        /// Gets or sets the date from which the survey will be available in the app for user submission.
        /// </summary>
        internal DateTimeOffset VotingEnabledFrom { get; set; }

        /// <summary>
        /// Gets or sets the date to which the survey will be available in the app for user submission.
        /// </summary>
        internal DateTimeOffset VotingEnabledTill { get; set; }

        /// <summary>
        /// Gets or sets the value indicating if the survey may be submitted multiple times from the client.
        /// </summary>
        internal bool AllowMultipleSubmissions { get; set; }

        internal List<VTQuestion> Questions { get; set; }

        /// <summary>
        /// Private setter: the list is only replaced by construction, and answers are added or
        /// removed in place by VTHelper.AppendAnswersToResult.
        /// </summary>
        internal List<VTAnswer> Answers { get; private set; }

        public VTSurvey() : base()
        {
            // Both lists start empty so that a survey built from null content can still be
            // enumerated.
            Questions = new List<VTQuestion>();
            Answers = new List<VTAnswer>();
        }
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="content">The poll content to process</param>
        public VTSurvey(CMSListContent content) : this()
        {
            ProcessInput(content);
        }

        /// <summary>
        /// Populates the properties based on the content
        /// </summary>
        /// <param name="content">The content to process</param>
        /// <remarks>This method is used in place of specifying an overloaded constructor as parameter order makes the calls more readible, even if a bit longwinded</remarks>
        private void ProcessInput(CMSListContent content)
        {
            // With null content every field keeps its default, and that includes the visibility
            // dates, so ResolveFilter only lets such a survey through when the defaults themselves
            // bracket the current time.
            if (content == null) { return; }

            this.Id = content.Id;
            this.Name = content.Name;
            this.Description = content.Description;
            this.ImageUrl = content.ImageId;
            this.VotingEnabledFrom = Global.DBDateTimeOffset(content["VotingEnabledFrom"]);
            this.VotingEnabledTill = Global.DBDateTimeOffset(content["VotingEnabledTill"]);
            this.VisibleFrom = Global.DBDateTimeOffset(content["VisibleFrom"]);
            this.VisibleTill = Global.DBDateTimeOffset(content["VisibleTill"]);
            this.AllowMultipleSubmissions = Global.DBBool(content["AllowMultipleSubmissions"]);
            // The introduction text is stored under the "WelcomeMessage" key.
            this.IntroductionMessage = Global.DBString(content["WelcomeMessage"]);
            this.ThankYouMessage = Global.DBString(content["ThankYouMessage"]);
            this.ThankYouBackgroundImageUrl = Global.DBString(content["ThankYouBackgroundImageId"]);
            this.SendResultTo = Global.DBString(content["SendResultTo"]);
        }
    }
}
