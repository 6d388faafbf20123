/*
 * Conditional action that reads Result and Else children and, when run, tests the Host parameter
 * with PHB.U to choose which of them to run.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;

namespace A
{
  internal sealed class TKB : OKB
  {
    private RQB whenTrue;
    private RQB whenFalse;

    public TKB(XElement element) : base(element)
    {
      whenTrue = BB(element, "Result");
      whenFalse = BB(element, "Else");
    }

    public override void CB(Scope scope, Action<object> callback, Dictionary<string, object> parameters)
    {
      object o;
      // Without a Host entry neither branch runs and the callback is never called. A missing
      // branch is skipped the same way.
      if (parameters.TryGetValue("Host", out o))
      {
        if (PHB.U(o))
        {
          if (whenTrue != null)
            whenTrue.FB(scope, callback);
        }
        else
        {
          if (whenFalse != null)
            whenFalse.FB(scope, callback);
        }
      }
    }
  }
}
