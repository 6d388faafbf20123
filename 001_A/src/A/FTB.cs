/*
 * Builds a named set of child actions from an XML element. When run, it lets an LMC selector pick
 * one of them by index and runs that action. Keys come from each child's Name attribute, or else
 * its element name, and their translated texts go to the selector in dictionary key order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pelvedor.Scripting;

namespace A
{
  internal sealed class FTB : OKB
  {
    private LMC selector;
    private Dictionary<string, RQB> actions;

    public FTB(XElement element) : base(element)
    {
      selector = FJB.ct_.R<LMC>();
      // An element with no children gets a single "Value" entry with no action, so the selector
      // still has one choice and RunAction does nothing for it.
      if (element.Elements().Count() == 0)
      {
        actions = new Dictionary<string, RQB>
        {
          {"Value", null}
        };
        return;
      }

      // ToDictionary throws on duplicate names. The error is logged and actions stays null, so CB
      // then returns without running anything.
      try
      {
        actions = element.Elements().ToDictionary(GetName,
          delegate(XElement child)
            {
              return base.BB(child);
            });
      }
      catch (Exception ex2)
      {
        PJB.R(ex2);
      }
    }

    private void RunAction(int index, Scope scope, Action<object> callback)
    {
      // The index is mapped back to a key by its position in Keys, which matches the order of the
      // array passed to the selector in CB.
      RQB belm = actions[actions.Keys.ElementAt(index)];
      if (belm != null)
        belm.FB(scope, callback);
    }

    public override void DoUnwireEvents()
    {
      base.DoUnwireEvents();
      if (actions != null)
        actions.Clear();
    }

    public override void CB(Scope scope, Action<object> callback, Dictionary<string, object> parameters)
    {
      if (actions == null)
        return;
      selector.C(OKB.BB(parameters, "Param1"), OKB.BB(parameters, "Param2"), delegate(int index)
      {
        RunAction(index, scope, callback);
      }, actions.Keys.Select(Translate).ToArray());
    }

    private static string GetName(XElement element)
    {
      return QDB.T(element, "Name", null, false) ?? element.Name.LocalName;
    }

    private static string Translate(string key)
    {
      return UGB.Y[key];
    }
  }
}
