/*
 * Wraps a value source and hands its value to a callback: either a script expression written as
 * #=...# or an accessor that KVB.V builds from the raw text.
 */
using System;
using System.Security;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace A
{
  internal sealed class BKB : RQB
  {
    private Expression expression;
    private AMB accessor;

    public BKB(string source)
    {
      if (string.IsNullOrEmpty(source))
      {
        // An empty source only logs, leaving both fields null, so FB passes null to the callback.
        PTB.R("Expected a valid expression", new object[0]);
        return;
      }

      // For "#=a+b#", Substring(2, Length-3) parses "a+b". Text that starts with #= but doesn't
      // end in # falls through to the accessor path.
      if (source.StartsWith("#="))
      {
        if (source.EndsWith("#"))
        {
          expression = ScriptEngine.ParseExpression(source.Substring(2, source.Length - 3));
          return;
        }
      }
      accessor = KVB.V(source, NHB.DC, null);
    }

    public override void FB(Scope scope, Action<object> callback)
    {
      if (expression == null)
      {
        if (accessor == null)
        {
          callback(null);
          return;
        }
      }

      if (accessor != null)
      {
        callback(accessor.MC(scope));
        return;
      }

      // Expression results arrive when EvaluationCompleted fires, and the handler removes itself
      // first so that it runs once per evaluation.
      EventHandler<ResultEventArgs> handler = null;
      handler = delegate(object sender, ResultEventArgs e)
      {
        expression.EvaluationCompleted -= handler;
        callback(e.Result);
      };
      expression.EvaluationCompleted += handler;
      expression.Evaluate(scope);
    }
  }
}
