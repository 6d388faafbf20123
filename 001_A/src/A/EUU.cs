/*
 * Keeps a QUU's forward and backward transition pairs under two keys. When the hosted fragment is
 * a ZD that has no view yet, it holds back the base LU step until that fragment raises VU.
 */
namespace A
{
    internal sealed class EUU : YG<Android.Support.V4.App.Fragment>
    {
        internal const string W = "forward_animation";
        internal const string X = "backward_animation";

        internal EUU(nint handle, Android.Runtime.JniHandleOwnership transfer) :
                base(handle,
                     transfer)
        {
            return;
        }

        internal EUU()
        {
            return;
        }

        internal EUU(QUU transitions)
        {
            QU(transitions);
            return;
        }

        /// <summary>
        /// Only a ZD fragment whose View is still null defers base.LU. Any other fragment, or a ZD
        /// that already has a view, runs base.LU at once.
        /// </summary>
        protected override void LU()
        {
            Android.Support.V4.App.Fragment fragment = base.QU;
            if (fragment is ZD)
            {
                if (fragment.View == null)
                {
                    (fragment as ZD).VU += new System.EventHandler(OnFragmentViewCreated);
                    return;
                }
            }
            base.LU();
            return;
        }

        /// <summary>
        /// This handler fires once: it removes itself from VU before running base.LU, so a later VU
        /// does not repeat the step.
        /// </summary>
        private void OnFragmentViewCreated(object sender,
                                           System.EventArgs e)
        {
            (sender as ZD).VU -= new System.EventHandler(OnFragmentViewCreated);
            base.LU();
            return;
        }

        internal void QU(QUU transitions)
        {
            HBU.N<QUU> (transitions, WEB.U(132848));
            QU(WEB.U(132883), new VD(transitions.ForwardIn, transitions.ForwardOut));
            QU(WEB.U(132918), new VD(transitions.BackwardIn, transitions.BackwardOut));
            return;
        }

    }
}
