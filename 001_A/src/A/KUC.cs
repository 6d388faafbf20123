/*
 * Runs the base load only once the helper in PK reports ready. When PK.B() is false, a non-forced
 * call may load early from an existing cache entry, then hands PK.A a bool callback bound to a JUC
 * state object.
 */
namespace A
{
    using Android.Content;
    using Android.OS;
    using System;
    using System.Runtime.CompilerServices;

    internal sealed partial class KUC<T> : A.JHC<T, string>
    {
        private A.HUC service;

        /// <summary>
        /// The last three base arguments are null; the helper is kept only through PK.
        /// </summary>
        public KUC(A.KPB context, A.XPB<string, string> mapper, A.HUC helper) : base(context, mapper, null, null, null)
        {
            this.PK = helper;
        }

        public A.HUC PK
        {
            get
            {
                return this.service;
            }
            set
            {
                this.service = value;
            }
        }

        private void OnServiceReady()
        {
        }

        public override void NE(bool force = false)
        {
            // JUC keeps the force flag and this instance for the callback given to PK.A.
            JUC state = new JUC();
            state.ico = force;
            state.icn = this;
            if (this.PK.B())
            {
                this.OnServiceReady();
                base.NE(state.ico);
                return;
            }
            // A cache time above DateTime.MinValue means an entry exists for the request, so only
            // cached, non-forced calls load before the helper is ready.
            if (!state.ico && (this.Cache.A(this.Request) > DateTime.MinValue))
            {
                base.NE(state.ico);
            }
            this.PK.A(new Action<bool>(state.A));
        }

        protected override void CK(object sender, A.IPB request)
        {
            base.CK(sender, request);
        }

        private void LoadBase(bool force)
        {
            base.NE(force);
        }

        private sealed partial class JUC
        {
            public KUC<T> icn;
            public bool ico;
        }
    }
}
