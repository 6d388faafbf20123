#pragma warning disable 1591

namespace Pelvedor.App.Droid {
  internal sealed class TypeMapping {
  public string Name;
  public System.Type Type;
  }
}
#pragma warning restore 1591
