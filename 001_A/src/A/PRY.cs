/*
 * Pairs a filter with a delegate that produces the search phrase when it is invoked. Being a
 * struct, each copy holds its own pair.
 */
using System;

namespace A
{
  internal struct PRY
  {
    private Pelvedor.IAMFilter filter;
    private Func<string> searchPhrase;

    internal Pelvedor.IAMFilter SerachFilter
    {
      get
      {
        return this.filter;
      }
      set
      {
        this.filter = value;
      }
    }

    internal Func<string> SearchPhrase
    {
      get
      {
        return searchPhrase;
      }
      set
      {
        this.searchPhrase = value;
      }
    }
  }
}
