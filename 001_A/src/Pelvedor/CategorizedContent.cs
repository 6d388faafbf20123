/*
 * Wraps a CMS content item and lets it take an optional parent item, whose name then serves as the
 * category.
 */
namespace Pelvedor
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class CategorizedContent : Pelvedor.CMSListContent
    {
        private Pelvedor.CMSListContent parentContent;

        public CategorizedContent(Pelvedor.CMSListContent content) : base(content)
        {
        }

        /// <summary>
        /// The parent's Name wins once SetParentContent has been given a non-null item; otherwise
        /// the item's own Category is returned.
        /// </summary>
        public string CategoryName
        {
            get
            {
                if (parentContent != null)
                {
                    return parentContent.Name;
                }
                return Category;
            }
        }

        public Pelvedor.CMSListContent ParentContent
        {
            get
            {
                return parentContent;
            }
        }

        public void SetParentContent(Pelvedor.CMSListContent content)
        {
            parentContent = content;
        }
    }
}
