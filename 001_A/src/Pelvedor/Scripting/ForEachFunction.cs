/*
 * Defines three script actions built from XML elements, each deciding what to run when called. PTI
 * runs a then-action or an else-action depending on a condition argument. XTI runs the element's
 * text as a script. HTI runs one of two actions depending on whether a screen proxy found in the
 * scope validates.
 */
using A;
using System;
using System.Xml.Linq; 

using Pelvedor.Scripting.Events;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Helpers;

namespace Pelvedor.Scripting
{
    internal sealed class PTI : OTI
    {
        /// <summary>
        /// Built by II from a named child of the element; it may be null, in which case that branch
        /// does nothing.
        /// </summary>
        private QTI thenAction; 
        private QTI elseAction; 

        public PTI(XElement element) : base(element)
        {
			thenAction = II(element, WEB.U(82658));			
			elseAction = II(element, WEB.U(120248));			
        }

        public override void UI(Scope scope, Action<object> callback, System.Collections.Generic.Dictionary<string, object> arguments)
		{            
			object condition;

			// Without the condition argument neither branch runs and the callback is never
			// invoked; the same holds when the chosen branch is null.
			if (arguments.TryGetValue(WEB.U(480108), out condition))
			{
                if (ZRI.T(condition))
                {
                    if (thenAction != null)
                        thenAction.NI(scope, callback);
                }
                else
                {
                    // Condition not satisfied, go else.
                    if (elseAction != null) 
                        elseAction.NI(scope, callback);
                }
			}
		}        
    }
    internal sealed class XTI : OTI
    {
        private string script;
        private ScriptEngine engine;

        public XTI(XElement element) : base(element)
        {
            script = element.Value;
        }

        public override void NI(Scope scope, Action<object> callback)
		{       
            // The engine is built lazily on the first call, using that call's scope, and then
            // reused, so later calls run against the first scope.
            if (engine == null)
            {
                engine = new ScriptEngine(scope);            
                engine.ParseScript(script);
            }
            engine.ExecuteEvent(WEB.U(480117), WEB.U(480117));
			// The callback is called synchronously with null once the script event has been
			// executed.
			if (callback != null) 
				callback(null);
		}
    }

    internal sealed class HTI : OTI
    {
        private QTI validAction; 
        private QTI invalidAction; 

        public HTI(XElement element) : base(element)
        {
            validAction = II(element, WEB.U(480082));
            invalidAction = II(element, WEB.U(480097));
        }

        public override void NI(Scope scope, Action<object> callback)
		{       
            // The scope must resolve this variable to a ScreenProxy; otherwise the cast yields
            // null and a NullReferenceException is thrown. If the chosen action is null, the
            // callback is not invoked.
            if ((scope.GetVariable(WEB.U(102886)).Value as ScreenProxy).Validate())
            {
                if (validAction != null)
                    validAction.NI(scope, callback);
            }
            else
            {
                if (invalidAction != null)
                    invalidAction.NI(scope, callback);
            }
        }
    }
}
