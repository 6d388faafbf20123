/*
 * Supplies a GFL built from the node with fixed flags, cached under "ceFB2" followed by the node
 * Id.
 */
namespace Pelvedor
{
    internal sealed class FacebookPostsAction : PLE<JFL>
    {
        public FacebookPostsAction()
            : base()
        {

        }

        protected override string BPL(BHL node)
        {
            return string.Format("ceFB2{0}", node.Id);
        }

        protected override JFL WPL(BHL node)
        {
            return new GFL(node, false, true, false);
        }

    }
}
