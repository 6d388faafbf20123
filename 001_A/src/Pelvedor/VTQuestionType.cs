using MitaDex;
using Pelvedor.DataModel;
using CMSListContentCollection = Pelvedor.CMSList;
using CMSListContent = Pelvedor.CMSListContent;

namespace Pelvedor
{
    /// <summary>
    /// Encapsulates a survey question type object.
    /// </summary>
    internal class VTQuestionType : AMObject
    {
        internal string Name { get; set; }

        internal string ImageUrl { get; set; }

        internal int Order { get; set; }

        /// <summary>
        /// Initializes an empty instance
        /// </summary>
        public VTQuestionType() : base()
        {

        }

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="content">The poll content to process</param>
        public VTQuestionType(CMSListContent content) : this()
        {
            ProcessContent(content);
        }

        /// <summary>
        /// Populates the properties based on the content
        /// </summary>
        /// <param name="content">The content to process</param>
        /// <remarks>This method is used in place of specifying an overloaded constructor as parameter order makes the calls more readible, even if a bit longwinded</remarks>
        private void ProcessContent(CMSListContent content)
        {
            // Only identity, order, image and name are copied; questions are linked to a type
            // through Id alone.
            this.Id = content.Id;
            this.Order = content.Order;
            this.ImageUrl = content.ImageId;
            this.Name = content.Name;
        }

    }
}
