/*
 * Sets the proxied control's visibility from the value resolved through staticResources1, running
 * the same update on bind and unbind.
 */
using Pelvedor.Scripting;
using CoordinatorLib;
using CoordinatorLib.Components.Action.Handler;

namespace CoordinatorLib.Components.Action.Handler
{
    internal sealed class VisibleActionHandler : BindableCompHandler
    {
        public VisibleActionHandler(ControlProxy proxy, Proxies proxies) : base(proxy, proxies)
        {

        }

        public override void OnUnBound(object value)
        {
            DoUpdate(value);
        }

        public override void OnBound(object value)
        {
            DoUpdate(value);
        }

        public void DoUpdate(object value)
        {
            // No visibility check comes first, so a bound value can make a hidden control visible
            // again.
            base.Proxy.Visible = Valeur.IntialiserB(this.staticResources1.GetIndependantPathsValue(value));
        }
    }
}
