/*
 * Wraps a CMS list item with an optional parent; GroupTitle gives the parent's Name when SetParent
 * has set one, otherwise the item's own Category.
 */
namespace A
{
  [Pelvedor.Preserve(AllMembers = true)]
  internal sealed class CategorizedListContent : Pelvedor.CMSListContent
  {
    private Pelvedor.CMSListContent parent;

    public string GroupTitle => this.parent != null ? this.parent.Name : this.Category;

    public Pelvedor.CMSListContent Parent => this.parent;

    public CategorizedListContent(Pelvedor.CMSListContent content)
      : base(content)
    {
    }

    public void SetParent(Pelvedor.CMSListContent content)
    {
      this.parent = content;
    }
  }
}
