/*
 * Resolves script variable names against an app's data. WsScope, after its parent scope finds
 * nothing, looks up a web service by its own name or by its item's variable name, publishes it as
 * a variable and forwards its reply, error and retry events to the script engine. RootScope looks
 * up widgets first and otherwise defers to its parent. DoUnwireEvents in WsScope detaches every
 * handler it attached and drops its references, so it belongs at the end of the scope's use.
 * WidgetVariableSymbol stores no value of its own and reads and writes a named property on its
 * owner instead.
 */
using System;
using System.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;
// The web service of a script is the app's AMWebservice, its events' arguments those of its reply and failure.
using WebserviceItem = Pelvedor.DataModel.AMWebservice;
using WebserviceResultChangedEventArgs = Pelvedor.DataModel.AMWebserviceOnSuccessEventArgs;
using WebserviceErrorEventArgs = Pelvedor.DataModel.AMWebserviceOnFailedEventArgs;

namespace Pelvedor
{
    sealed class WsScope : Scope
    {
        ApplicationInfo _applicationInfo;

        /// <summary>
        /// Held weakly so that this scope, which web services reference through their event
        /// handlers, does not keep the engine alive; each handler checks IsAlive before using it.
        /// </summary>
        GenericWeakReference<ScriptEngine> _engine;

        public WsScope(ScriptEngine engine, Scope scope, ApplicationInfo applicationInfo) : base(scope)
        {
            _engine = new GenericWeakReference<ScriptEngine>(engine);
            _applicationInfo = applicationInfo;
        }

        /// <summary>
        /// Earlier scopes win: only when the parent chain has no variable of this name is a web
        /// service searched for, first by its own name, then by its item's variable name, both
        /// case-insensitively.
        /// </summary>
        public override VariableSymbol GetVariable(string name)
        {
            var variable = base.GetVariable(name);
            if(variable != null)
            {
                return variable;
            }

            var w = _applicationInfo.TryGetWebservice(name, StringComparison.OrdinalIgnoreCase) ?? _applicationInfo.Webservices.FirstOrDefault(o => string.Equals(o.ApplicationItem.VariableName, name, StringComparison.OrdinalIgnoreCase));
            if (w != null)
            {
                // These subscriptions are removed in DoUnwireEvents, which reaches the service
                // through the symbol defined just below.
                w.ResultChanged += WsResultChanged;
                w.Error += WsError;
                w.RetryChanged += WsRetryChanged;

                // Defines the symbol in this scope with the service's runtime type and the service
                // itself as value, so DoUnwireEvents can later find it in Symbols.
                var sym = DefineVariable(name, w.GetType(), true);
                sym.Value = w;

                return sym;
            }

            return variable;
        }

        void WsRetryChanged(object sender, EventArgs e)
        {
            // Copied to a local so that DoUnwireEvents nulling _engine between the checks below
            // cannot turn the reference null part-way through.
            var engine = _engine;

            if (engine != null && engine.IsAlive && engine.TypedTarget != null)
            {
                var ws = sender as WebserviceItem;

                if (ws == null)
                {
                    return;
                }

                // Each event reaches the script twice, once under the service's status-change
                // method name and once under its variable name, with a string naming the kind of
                // change; the error and reply handlers follow the same pattern with "Error" and
                // "OnReply".
                engine.TypedTarget.ExecuteEvent(ws.OnApplicationStatusChangeMethodName, "ChangeRetry");
                engine.TypedTarget.ExecuteEvent(ws.ApplicationItem.VariableName, "ChangeRetry");
            }
        }

        void WsError(object sender, WebserviceErrorEventArgs e)
        {
            var engine = _engine;

            if (engine != null && engine.IsAlive && engine.TypedTarget != null)
            {
                var ws = sender as WebserviceItem;

                if (ws == null)
                {
                    return;
                }

                engine.TypedTarget.ExecuteEvent(ws.OnApplicationStatusChangeMethodName, "Error");
                engine.TypedTarget.ExecuteEvent(ws.ApplicationItem.VariableName, "Error");
            }
        }

        void WsResultChanged(object sender, WebserviceResultChangedEventArgs e)
        {
            var engine = _engine;

            if (engine != null && engine.IsAlive && engine.TypedTarget != null)
            {
                var ws = sender as WebserviceItem;

                if (ws == null)
                {
                    return;
                }

                engine.TypedTarget.ExecuteEvent(ws.OnApplicationStatusChangeMethodName, "OnReply");
                engine.TypedTarget.ExecuteEvent(ws.ApplicationItem.VariableName, "OnReply");
            }
        }

        /// <summary>
        /// Detaches the three handlers from every web service held as a symbol value, then drops
        /// the engine and app references; from then on the handlers stop dispatching because
        /// _engine is null.
        /// </summary>
        public override void DoUnwireEvents()
        {
            foreach (var symbol in Symbols.Values)
            {
                if (symbol is VariableSymbol)
                {
                    var varSym = symbol;

                    if (varSym.Value is WebserviceItem)
                    {
                        var webSrvItem = varSym.Value as WebserviceItem;
                        webSrvItem.ResultChanged -= WsResultChanged;
                        webSrvItem.Error -= WsError;
                        webSrvItem.RetryChanged -= WsRetryChanged;
                    }
                }
            }

            _engine = null;

            _applicationInfo = null;
            base.DoUnwireEvents();
        }
    }

    sealed class RootScope : Scope
    {
        ApplicationInfo _applicationInfo;

        public RootScope(Scope scope, ApplicationInfo applicationInfo)
            : base(scope)
        {
            _applicationInfo = applicationInfo;
        }

        bool GetIdentification(ApplicationItem applicationItem, string s)
        {
            return string.Equals(applicationItem.VariableName, s, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Widgets shadow any outer variable of the same name, except the widget whose id is
        /// "sessiondata", which is resolved through the parent scope instead. A found widget gets a
        /// fresh symbol on each call rather than one defined in this scope.
        /// </summary>
        public override VariableSymbol GetVariable(string name)
        {
            var result = _applicationInfo.TryGetWidget(name, GetWidgetOptions.None);
            if (result != null)
            {
                if (string.Equals(result.WidgetId, "sessiondata", StringComparison.OrdinalIgnoreCase))
                {
                    return base.GetVariable(name);
                }
                return new VariableSymbol(name, result.GetType()) { Value = result };
            }

            return base.GetVariable(name);            
        }

        public override void DoUnwireEvents()
        {
        }
    }

    sealed class WidgetVariableSymbol : VariableSymbol
    {
        readonly IScriptableProperties _properties;

        public WidgetVariableSymbol(IScriptableProperties properties, string name, Type type)
            : base(name, type)
        {
            _properties = properties;
        }

        /// <summary>
        /// Each read and write goes straight to the owner's property named like the symbol, so the
        /// value is never held here and always reflects the widget's current state.
        /// </summary>
        public override object Value
        {
            get { return _properties.GetProperty(Name); }
            set { _properties.SetProperty(Name, value); }
        }
    }
}
