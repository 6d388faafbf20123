/*
 * Action that runs the element's text as a script. The engine is created and the script parsed on
 * the first FB call, bound to that call's scope, and later calls reuse it.
 */
using System;
using System.Xml.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
namespace A
{
  internal sealed class SKB : OKB
  {
    private string script;

    private Pelvedor.Scripting.ScriptEngine engine;

    public SKB(System.Xml.Linq.XElement element) : base(element)
    {
      script = element.Value;
    }

    public override void FB(Scope scope, Action<object> callback)
    {
      if (engine == null)
      {
        engine = new ScriptEngine(scope);
        engine.ParseScript(script);
      }

      // Each run fires the EventScript_Method event, then reports a null result if a callback was
      // given.
      engine.ExecuteEvent("EventScript_Method", "EventScript_Method", null, 0);
      if (callback != null)
        callback(null);
    }
  }
}
