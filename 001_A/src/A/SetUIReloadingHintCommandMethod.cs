/*
 * Command that converts its argument and hands it, with its control proxy, to a supplied hint
 * setter.
 */
using System;
using Pelvedor.Scripting;
namespace A
{
    sealed partial class SetUIReloadingHintCommandMethod : BDW
    {
        public SetUIReloadingHintCommandMethod(ControlProxy proxy, IUnitConversion value, Action<ControlProxy, object, bool> setHint) : base(proxy, value)
        {
            XVW.G(setHint);
            gbw = setHint;
        }
        public override void G(object argument)
        {
            // G passes false and W passes true; the two calls are otherwise identical.
            gbw(D, gbs.Convert(argument), false);
        }
        public override void W(object argument)
        {
            gbw(D, gbs.Convert(argument), true);
        }
    }
}
