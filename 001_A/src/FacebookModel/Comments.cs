/*
 * Plain data holder pairing a list of Comment items with a count.
 */
using System.Collections.Generic;
using A;

namespace FacebookModel
{
  [Foundation.Preserve(AllMembers = true)]
  internal sealed class Comments
  {
    public List<Comment> data { get; set; }
    public int count { get; set; }
  }
}
