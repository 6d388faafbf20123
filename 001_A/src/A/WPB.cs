namespace A
{
    using System;

    using Pelvedor.Scripting;

    sealed partial class WPB : TPB
    {
        public WPB(
            ControlProxy control,
            USB dateTime,
            Action<ControlProxy, object, bool> callback) : base(control, dateTime)
        {
            QIC.A(callback);
            this.cxy = callback;
        }

        /// <summary>
        /// Both actions pass the same value, and the flag tells the callback which one fired: false
        /// here, true in B.
        /// </summary>
        public override void A(object arg)
        {
            this.cxy.Invoke(this.C, this.cxv.A(arg), false);
        }

        public override void B(object arg)
        {
            this.cxy.Invoke(this.C, this.cxv.A(arg), true);
        }
    }
}
