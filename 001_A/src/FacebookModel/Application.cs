/*
 * Plain data holder for an application's name, id and namespace values.
 */
using A;

namespace FacebookModel
{
  [Foundation.Preserve(AllMembers = true)]
  internal sealed class Application
  {
    public string name { get; set; }
    public string id { get; set; }
    public string @namespace { get; set; }
  }
}
