namespace Pelvedor
{
    [YGE("ADEBlog")]
    [AHE(AllMembers = true)]
    internal sealed class AdeBlogAction : PLE<CMSList>
    {
        public AdeBlogAction()
            : base()
        {

        }

        /// <summary>
        /// Returns the nearest ancestor, or the node itself, that is not client-only; null when
        /// none exists.
        /// </summary>
        internal static BHL FindServerNode(BHL node)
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

        protected override string BPL(BHL node)
        {
            return string.Format("ceyt{0}", FindServerNode(node).Id);
        }

        protected override CMSList WPL(BHL node)
        {
            Pelvedor.CMSList rootCMS = DataManager.GetCMSList(node, true, null);
            return rootCMS;
        }
    }
}
