/*
 * Builds media data for a CMS node: a key formatted from the node's Id, and an HED made from XFD.X
 * applied to the nearest content node.
 */
using A;

namespace Pelvedor
{
  [SJ("Foto", 3, "Pelvedor CMS", null, false, null), TU(AllMembers=true)]
  internal sealed class CmsMediaService : OYD<HED>
  {
    protected override string HUJ(ApplicationItem node)
    {
      return string.Format(KNU.D(0x1F9D1), node.Id);
    }

    protected override HED KUJ(ApplicationItem node)
    {
      return new HED(XFD.X(this.FindContentNode(node), true, null));
    }

    private ApplicationItem FindContentNode(ApplicationItem node)
    {
      // Client-only nodes defer to their parent, and any node without a parent, including a root,
      // yields null.
      if (node.IsClientOnly && (node.Parent != null))
      {
        return this.FindContentNode(node.Parent);
      }
      if (node.Parent != null)
      {
        return node;
      }
      return null;
    }
  }
}
