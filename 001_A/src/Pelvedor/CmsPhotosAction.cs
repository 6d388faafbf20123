/*
 * Loads a CMS list for a node and wraps it as a photo source, caching under "CMS_" plus the node
 * Id.
 */
namespace Pelvedor
{
    [Pelvedor.DataConnector("Foto", 3, "Pelvedor CMS")]
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class CmsPhotosAction : PLE<CmsPhotoSource>
    {
        protected override string BPL(Pelvedor.ApplicationItem node)
        {
            return string.Format("CMS_{0}", node.Id);
        }

        protected override CmsPhotoSource WPL(Pelvedor.ApplicationItem node)
        {
            CMSList zhl = DataManager.GetCMSList(FindServerNode(node), true, null);
            return new CmsPhotoSource(zhl);
        }

        /// <summary>
        /// Returns null for any node without a parent, even one that is not client-only; otherwise
        /// it climbs past client-only nodes. For example, a client-only child of a root ends at the
        /// root and so yields null.
        /// </summary>
        private Pelvedor.ApplicationItem FindServerNode(Pelvedor.ApplicationItem node)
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
