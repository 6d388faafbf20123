/*
 * A YOL implementation without platform backing: writes are ignored, reads return null, both
 * folders resolve to the Personal folder and D reports a 0 by 0 screen.
 */
using System;

namespace A
{
    sealed class XOL : YOL
    {
		public XOL() { }

		#region YOL

		public String DeviceID
		{
			get { return OJK.N(122244); }
		}

		public void T() { }

		public void J(String Q, String N) { }

		public String I(String Q) { return null; }

		public String I(String Q, String N) { return null; }

		public String X
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
		}

		public String Y
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
		}

		public void D(out Int32 Q, out Int32 N)
		{
			Q = N = 0;
		}

		#endregion
	}
}
