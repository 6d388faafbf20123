/*
 * Unlock view that accepts a code, either received or typed, and asks the content lock's
 * user-bound lock to accept it before unlocking. Each code goes into a VBL bag under one key, and
 * both paths end in H. G and U are empty, so this view builds no layout.
 */
using System;

using Android.Content;

using Pelvedor;

namespace A
{
	internal sealed class AZN : IZN
	{
		public AZN (MTN contentLock, XZN parent) : base (contentLock)
		{
			PEL.Q (OJK.N(65314), contentLock);
			PEL.Q (OJK.N(65339), parent);

			ContentLock = contentLock;
			O = parent;

			G ();
		}

		public AZN (MTN contentLock) : base (contentLock)
		{
		}

		internal override void G ()
		{
		}

		internal override void U ()
		{
		}

		void OnCodeReceived (string code) {
			VBL parameters = new VBL ()
				.J (OJK.N (200776), code);

			// A received code first runs the user-bound lock's initial setup, and H runs only if
			// that setup succeeds, so a failed setup never tries to unlock.
			if (ContentLock.UserBoundLock.PerformInitialSetup (parameters)) {
				H (parameters);
			}
		}

		void OnCodeEntered (string code) {
			VBL parameters = new VBL ()
				.J (OJK.N (200776), code);

			// Only a typed code that H rejects reaches this call, which resolves LXN and passes it
			// three localized strings.
			if (!H (parameters)) {
				Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN> ().J (AK.J[OJK.N (252655)], AK.J[OJK.N (252686)], new string[] { AK.J[OJK.N (62343)] }, null, false);
			}
		}

		internal override bool H (VBL Q)
		{
			PEL.Q (OJK.N (65050), Q);

			// TryToUnlock decides, and only then is the same bag passed to Unlock with a zero
			// TimeSpan.
			if (ContentLock.UserBoundLock.TryToUnlock (Q)) {
				ContentLock.Unlock (Q, default (TimeSpan));
				return true;
			}

			return false;
		}
	}
}
