/*
 * Read-only interface with a Guid, several strings, an optional DateTime, and a method G that maps
 * a string to Pelvedor.CMSListContent.
 */
namespace A
{
  interface LPV
  {
    System.Guid I { get; }
    string V { get; }
    string Image { get; }
    string Description { get; }
    System.Nullable<System.DateTime> J { get; }
    string R { get; }
    string Y { get; }
    Pelvedor.CMSListContent G(string I);
  }
}
