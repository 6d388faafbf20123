/*
 * Binding that passes the inherited V member and the value read through gbk to a caller-supplied
 * action. O passes false as the last argument and J passes true, so a single action serves both
 * paths and can only tell them apart by that flag.
 */
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
    internal sealed class XVJ : CVJ
    {
        public XVJ(Pelvedor.Scripting.ControlProxy control, RRJ binding, System.Action<ControlProxy, object, bool> apply) : base(control, binding)
        {
            JEJ.O(apply);
            this.gbo = apply;
        }

        public override void O(object dataContext)
        {
            gbo(this.V, this.gbk.O(dataContext), false);
        }

        public override void J(object dataContext)
        {
            gbo(this.V, this.gbk.O(dataContext), true);
        }
    }
}
