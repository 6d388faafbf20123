/*
 * A view over string data that rewrites its request URL from a KTC and decides each NE refresh
 * from that object, calling the base refresh directly or through a callback.
 */
using System;

namespace A {
    internal sealed class HtmlTextView<T> : JHC<T, string>
    {
        KTC def;

        public HtmlTextView (KPB en, XPB<string, string> el, KTC def)
            : base (en, el, null, null, null)
        {
            this.def = def;
        }

        void ReplaceBufferUrl ()
        {
            // Swaps every occurrence of the placeholder for def.C, so the base refresh that
            // follows requests the rewritten URL.
            Request.Url = Request.Url.Replace ("EbxJ", def.C);
        }

        public override void NE (bool force = false)
        {
            if (def.A) {
                ReplaceBufferUrl ();
                base.NE (force);
                return;
            }

            // Without force, a Cache.A date later than DateTime.MinValue picks base.NE and
            // anything else picks AK; the callback below then runs in either case.
            if (!force) {
                if (Cache.A (Request) > DateTime.MinValue) {
                    base.NE (force);
                } else {
                    AK ();
                }
            }

            def.A (forceRefresh => base.NE (forceRefresh));
        }

        protected override void CK (object data, IPB originalRequest)
        {
            base.CK (data, originalRequest);

            string buffer;
            if (KTC.A (data, out buffer)) {
                JKC.B (string.Concat ("LgC{SsC|FzC)aCMiMbM", buffer), new object[0]);
            }

            if (def.B (data)) {
                def.B ();
            }
        }
    }
}
