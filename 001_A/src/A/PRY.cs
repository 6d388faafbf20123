using System;

namespace A
{
  /// <summary>
  /// Holds the search filter and a delegate that gives the search phrase on demand.
  /// </summary>
  internal struct PRY
  {
    private CCY filter;
    private Func<string> searchPhrase;

    internal CCY SerachFilter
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
