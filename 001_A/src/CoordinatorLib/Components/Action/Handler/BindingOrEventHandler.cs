/*
 * Writes a resolved value into the proxied control as text when a binding is made or removed,
 * skipping the update entirely while the control is hidden.
 */
using Pelvedor.Scripting;
using CoordinatorLib;
using System.Collections;
using System.Collections.Generic;

namespace CoordinatorLib.Components.Action.Handler
{
    internal sealed class BindingOrEventHandler : BindableCompHandler
    {
        public BindingOrEventHandler(ControlProxy proxy, Proxies proxies) : base(proxy, proxies)
        {
        }

        public override void OnUnBound(object value)
        {
            if (base.Proxy.Visible)
            {
                DoUpdate(value, false);
            }
        }

        public override void OnBound(object value)
        {
            if (base.Proxy.Visible)
            {
                DoUpdate(value, true);
            }
        }

        public void DoUpdate(object value, bool isBound)
        {
            ControlProxy controlProxy = base.Proxy;
            if (controlProxy == null)
                return;

            object valueObj = this.staticResources1.GetIndependantPathsValue(value);

            IList list = valueObj as IList;
            // A list shows only its first element, and an empty list shows an empty string; a list
            // of "a" and "b" displays "a".
            if (list != null)
            {
                valueObj = list.Count > 0 ? list[0] : string.Empty;
            }
            // Null becomes an empty string, so Value is never set to null here.
            controlProxy.Value = valueObj == null ? string.Empty : valueObj.ToString();
        }
    }
}
