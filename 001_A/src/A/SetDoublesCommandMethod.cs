/*
 * Command that converts one argument into two doubles and a label, then passes them to its
 * control's view only when both numbers convert.
 */
using Pelvedor.Scripting;
namespace A
{
    sealed partial class SetDoublesCommandMethod : BDW
    {
        public SetDoublesCommandMethod(ControlProxy proxy, IUnitConversion firstValue, IUnitConversion secondValue, IUnitConversion label) : base(proxy, firstValue)
        {
            gbt = secondValue;
            gbu = label;
        }
        public override void W(object argument)
        {
        }
        public override void G(object argument)
        {
            // If base.D.View is not an HH, the cast gives null and the command does nothing.
            HH view = base.D.View as HH;
            if (view != null) {
                double? first = OWW.jvw(gbs.Convert(argument));
                double? second = OWW.jvw(gbt.Convert(argument));
                // Both values must be non-null. For example, a first value of 2.5 with a null
                // second value makes no call at all.
                if (first.HasValue) {
                    if (second.HasValue) {
                        view.NE(first.Value, second.Value, VYW.G(OWW.jvq(gbu.Convert(argument)), string.Empty), string.Empty, true);
                    }
                }
            }
        }
    }
}
