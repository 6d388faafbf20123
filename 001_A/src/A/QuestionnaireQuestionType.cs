/*
 * A question type read from a CMSListContent entry, keeping its Id, Order, ImageId as ImageUrl,
 * and Name. LoadFromContent copies these straight from the entry's properties with no keyed
 * lookups. Like the other loaders, it needs a non-null entry.
 */
using Android.App;
using Pelvedor.DataModel;

namespace A
{
    sealed class QuestionnaireQuestionType : AMObject
    {
        public QuestionnaireQuestionType()
        { }

        public QuestionnaireQuestionType(Pelvedor.CMSListContent content)
            : this()
        {
            this.LoadFromContent(content);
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

        /// <summary>
        /// Every field this class declares is set here, so an object built from content has no
        /// field left at its default unless the entry's own value is the default.
        /// </summary>
        void LoadFromContent(Pelvedor.CMSListContent content)
        {
            this.Id = content.Id;
            this.Order = content.Order;
            this.ImageUrl = content.ImageId;
            this.Name = content.Name;
        }
    }
}
