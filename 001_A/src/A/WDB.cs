/*
 * IDB filter that matches list items whose local column value appears among the foreign column
 * values of model.U items accepted by an inner filter. Refresh rebuilds that key set only when the
 * inner filter's ToString text changes. IDB.CC calls Refresh before handing out the Matches
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
  internal sealed class WDB : IDB
  {
    private System.Collections.Generic.HashSet<string> keys;
    private JRC model;
    private IDB filter;
    private string lastFilterKey;

    public WDB(JRC model, IDB filter)
    {
      lastFilterKey = string.Empty;
      ILB.C(model);
      this.model = model;
      this.filter = filter;
      Refresh();
    }

    public URC SourceList
    {
      get { return model.U.MC; }
    }

    public IDB InnerFilter
    {
      get { return filter; }
      set { filter = value; }
    }

    public JRC FilterModel
    {
      get { return model; }
    }

    public PCB ListDefinition
    {
      get { return model.T; }
    }

    private void Refresh()
    {
      var z = filter.ToString();
      if (!string.Equals(z, lastFilterKey))
      {
        lastFilterKey = z;
        keys = new System.Collections.Generic.HashSet<string>();
        // When the inner filter's BC is true, the set is left empty, so Matches rejects every
        // item.
        if (!filter.BC)
        {
          var lis = model.U.Where(filter.CC);
          foreach (var li in lis)
          {
            // Null column values become empty strings, so an item with a null foreign value
            // matches items whose local value is null or empty.
            string xx = (li.GetValue(model.ForeignColumn.Name) ?? string.Empty).ToString();
            keys.Add(xx);
          }
        }
      }
    }

    private bool Matches(CMSListContent content)
    {
      // Keys use the default string comparer, so "Abc" and "abc" do not match.
      return keys.Contains((content.GetValue(model.LocalColumn.Name) ?? string.Empty).ToString());
    }

    /// <summary>
    /// Each read of CC may rebuild the key set, so the predicate reflects the inner filter as it is
    /// at that read.
    /// </summary>
    System.Func<CMSListContent, bool> IDB.CC
    {
      get
      {
        this.Refresh();
        return new Func<CMSListContent, bool>(this.Matches);
      }
    }

    bool IDB.BC
    {
      get { return filter.BC; }
    }

    public override string ToString()
    {
      return string.Format("Filter[{0}->{1},{2}]", model.LocalColumn.Name, SourceList.Name, filter);
    }
  }
}
