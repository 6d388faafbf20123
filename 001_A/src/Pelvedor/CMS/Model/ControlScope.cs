/*
 * Exposes a container's controls to scripts as variables. A name that matches a registered control
 * resolves to that control's proxy, and any other name goes to the base Scope lookup. Once events
 * are unwired, every name goes to the base lookup.
 */
namespace Pelvedor.CMS.Model
{
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.Internals;

    /// <summary>
    /// A script scope that exposes the controls of a container as variables.
    /// </summary>
    internal sealed class ControlScope : Scope
    {
        private ControlRegistry controls;

        public ControlScope(Scope parent, ControlRegistry controls)
            : base(parent)
        {
            this.controls = controls;
        }

        public override VariableSymbol GetVariable(string name)
        {
            if (this.controls != null)
            {
                ControlProxy proxy;
                if (this.controls.Controls.TryGetValue(name, out proxy))
                {
                    // A new symbol is built on every match. It is typed by the proxy's runtime
                    // type and carries the proxy itself as its value.
                    VariableSymbol symbol = new VariableSymbol(name, proxy.GetType());
                    symbol.Value = proxy;
                    return symbol;
                }
            }

            return base.GetVariable(name);
        }

        public override void DoUnwireEvents()
        {
            // With the registry dropped, later GetVariable calls skip the control check and use
            // only the base lookup.
            this.controls = null;
            base.DoUnwireEvents();
        }
    }
}
