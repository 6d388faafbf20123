/*
 * Sets the Visible flag of the base class's R member from each incoming value.
 */
namespace A
{
    internal sealed class PNR : NNR
    {
        public PNR(Pelvedor.Scripting.ControlProxy control, MQR context)
            : base(control, context)
        {
        }

        public override void C(object value)
        {
            R(value);
        }

        public override void Y(object value)
        {
            R(value);
        }

        /// <summary>
        /// Both C and Y call this, so either path converts the value through gam.C, then LRR.Y,
        /// into the same Visible flag.
        /// </summary>
        public void R(object value)
        {
            base.R.Visible = LRR.Y(gam.C(value));
        }
    }
}
