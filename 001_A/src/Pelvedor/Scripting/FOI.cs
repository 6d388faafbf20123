/*
 * Gives scripts a scope that resolves names not found locally or in parent scopes to application
 * items from ApplicationInfo. The first lookup looks an item up by name and then by its webservice
 * variable name, stores it as a symbol and subscribes to three of its events. Each event is
 * forwarded to the script engine as a named script event, raised under two of the item's names.
 * The engine is held only weakly. DoUnwireEvents detaches every handler and drops both references.
 */
using A;
using System;
using System.Linq;

using Pelvedor.Scripting.Internals;

using Pelvedor.Scripting.Expressions;
using Pelvedor.Helpers;

namespace Pelvedor.Scripting
{
    internal sealed class FOI : Scope
    {
        /// <summary>
        /// A weak reference keeps this scope from holding the engine alive, so every handler checks
        /// IsAlive before using it.
        /// </summary>
        private GenericWeakReference<ScriptEngine> engineReference;
        private ApplicationInfo applicationInfo;

        public FOI(ScriptEngine engine, Scope parent, ApplicationInfo info)
            : base(parent)
        {            
            engineReference = new GenericWeakReference<ScriptEngine>(engine);
            applicationInfo = info;
        }

        // Get a variable symbol (a value object) by its name.
        public override VariableSymbol GetVariable(string name)
        {
            // First, search local variables and parent scopes.
            VariableSymbol symbol = base.GetVariable(name);

            if (symbol != null)
                // Return value found.
                return symbol;


            ONI item = applicationInfo.BV(name, StringComparison.OrdinalIgnoreCase); // Find by name, case insensitive
			if (item == null)
                // If it fails, find by webservice variable name, case insensitive.
				item = applicationInfo.Webservices.FirstOrDefault(webservice => string.Equals(webservice.ApplicationItem.VariableName, name, StringComparison.OrdinalIgnoreCase));


            // If webservice exists...
			if (item != null)
			{
                // Wire the events.
				item.DI += new EventHandler<BNI>(OnWebServiceEvent);
				item.ZI += new EventHandler<LNI>(OnWebServiceEvent);
				item.TI += new EventHandler(OnWebServiceEvent);

                // ... We will store it in the symbol table, and return it.
				VariableSymbol variable = DefineVariable(name, item.GetType(), true);
				// Because the item is stored as a symbol, the next lookup of this name is answered
				// by base.GetVariable and its events are not subscribed again.
				variable.Value = item;

                // Return value found.
				return variable;
			}

			// Null means the name is in neither the scope chain nor the application info.
			return null;            
        }

        /// <summary>
        /// This handler serves the plain EventHandler event TI. Like the other two handlers, it
        /// raises the same script event first under item.BV and then under
        /// item.ApplicationItem.VariableName, so a script can handle it under either name.
        /// </summary>
        private void OnWebServiceEvent(object sender, EventArgs e)
        {
            // The field is read once into a local, so DoUnwireEvents setting it to null during the
            // call cannot cause a null dereference; afterwards the null check stops all
            // forwarding.
            var scriptEngine = engineReference;

            if (scriptEngine == null || !scriptEngine.IsAlive || scriptEngine.TypedTarget == null)
                return;

            var item = sender as ONI;
            if (item == null)
                return;

            scriptEngine.TypedTarget.ExecuteEvent(item.BV, WEB.U(480671));
            scriptEngine.TypedTarget.ExecuteEvent(item.ApplicationItem.VariableName, WEB.U(480671));
        }

        /// <summary>
        /// This handler serves ZI; it differs from the others only in the script event name it
        /// raises.
        /// </summary>
        private void OnWebServiceEvent(object sender, LNI e)
        {
            var scriptEngine = engineReference;

            if (scriptEngine == null || !scriptEngine.IsAlive || scriptEngine.TypedTarget == null)
                return;

            var item = sender as ONI;
            if (item == null)
                return;


            scriptEngine.TypedTarget.ExecuteEvent(item.BV, WEB.U(480097));
            scriptEngine.TypedTarget.ExecuteEvent(item.ApplicationItem.VariableName, WEB.U(480097));
        }
        
        /// <summary>
        /// This handler serves DI; it differs from the others only in the script event name it
        /// raises.
        /// </summary>
        private void OnWebServiceEvent(object sender, BNI e)
        {
            var scriptEngine = engineReference;

            if (scriptEngine == null || !scriptEngine.IsAlive || scriptEngine.TypedTarget == null)
                return;

            var item = sender as ONI;
            if (item == null)
                return;
                                    
            scriptEngine.TypedTarget.ExecuteEvent(item.BV, WEB.U(480082));
            scriptEngine.TypedTarget.ExecuteEvent(item.ApplicationItem.VariableName, WEB.U(480082));
        }


		/// <summary>
		/// Removing with new delegate instances works because delegate equality compares the target
		/// and the method. Only items stored as symbols in this scope are detached.
		/// </summary>
		public override void DoUnwireEvents()
		{
			foreach (var symbol in Symbols.Values)
				if (symbol is VariableSymbol && (symbol as VariableSymbol).Value is ONI)
				{
					var item = (symbol as VariableSymbol).Value as ONI;
					item.DI -= new EventHandler<BNI>(OnWebServiceEvent);
					item.ZI -= new EventHandler<LNI>(OnWebServiceEvent);
					item.TI -= new EventHandler(OnWebServiceEvent);
				}

            // After these are cleared, any event that still arrives returns at the handlers' null
            // checks.
            engineReference = null;
            applicationInfo = null;

			base.DoUnwireEvents();
		}
    }
}
