/*
 * Wraps another BSK and negates its T predicate, while ListDefinition and R come straight from the
 * wrapped instance.
 */
namespace A {
  internal sealed class DSK : BSK {
    private BSK inner;
    public DSK(BSK filter) {
      inner = filter;
    }
    public System.Func<Pelvedor.CMSListContent, bool> T {
      get {
        return new System.Func<Pelvedor.CMSListContent, bool>(IsExcluded);
      }
    }
    public Pelvedor.CMSList ListDefinition {
      get {
        return inner.ListDefinition;
      }
    }
    public bool R {
      get {
        return inner.R;
      }
    }
    public override string ToString() {
      return string.Format(CNR.T(462904), inner.ToString());
    }
    private bool IsExcluded(Pelvedor.CMSListContent content) {
      // Returns true exactly when the wrapped filter's predicate rejects the content.
      return !inner.T(content);
    }
  }
}
