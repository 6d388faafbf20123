/*
 * Connects an application node to its CMS list. The cache key comes from the nearest node that is
 * not client-only, while the list itself is fetched for the node as given.
 */
namespace Pelvedor
{
    [Pelvedor.DataConnector("ADEBlog")]
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class AdeBlogAction : PLE<CMSList>
    {
        public AdeBlogAction()
            : base()
        {

        }

        /// <summary>
        /// Walks up Parent links past client-only nodes. Returns null for a null node, or when
        /// every ancestor is client-only.
        /// </summary>
        internal static Pelvedor.ApplicationItem FindServerNode(Pelvedor.ApplicationItem node)
        {
            if (node != null)
            {
                if (node.IsClientOnly)
                {
                    return FindServerNode(node.Parent);
                }
            }
            return node;
        }

        protected override string BPL(Pelvedor.ApplicationItem node)
        {
            return string.Format("ceyt{0}", FindServerNode(node).Id);
        }

        protected override CMSList WPL(Pelvedor.ApplicationItem node)
        {
            Pelvedor.CMSList rootCMS = DataManager.GetCMSList(node, true, null);
            return rootCMS;
        }
    }
}
