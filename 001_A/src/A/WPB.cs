namespace A
{
    using System;

    using Pelvedor.Scripting;

    sealed partial class WPB : TPB
    {
        // The callback's field, set here and read below; no other piece of WPB declares it.
        private readonly Action<ControlProxy, object, bool> cxy;

        public WPB(
            ControlProxy control,
            USB dateTime,
            Action<ControlProxy, object, bool> callback) : base(control, dateTime)
        {
            Pelvedor.Arg.NotNull(callback);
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
