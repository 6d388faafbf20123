namespace Pelvedor
{
    [YGE("Foto", 3, "Pelvedor CMS")]
    [AHE(AllMembers = true)]
    internal sealed class CmsPhotosAction : PLE<CmsPhotoSource>
    {
        protected override string BPL(BHL node)
        {
            return string.Format("CMS_{0}", node.Id);
        }

        protected override CmsPhotoSource WPL(BHL node)
        {
            CMSList zhl = DataManager.GetCMSList(FindServerNode(node), true, null);
            return new CmsPhotoSource(zhl);
        }

        /// <summary>
        /// Climbs past client-only nodes. Reaching a node with no parent returns null, even when
        /// that node is not client-only.
        /// </summary>
        private BHL FindServerNode(BHL node)
        {
            if (!node.IsClientOnly || node.Parent == null)
            {
                if (node.Parent == null)
                {
                    return null;
                }
                return node;
            }
            return FindServerNode(node.Parent);
        }
    }
}
