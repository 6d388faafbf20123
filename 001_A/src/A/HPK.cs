/*
 * Gates access on the session user's authorization level, reporting failure when no user is signed
 * in or the level is below the configured minimum.
 */
using System.Xml.Linq;

namespace A
{
	internal sealed class HPK : XPK
	{
		private int requiredLevel;

		public HPK( A.FWT settings )
		{
			this.requiredLevel = A.KRK.jvp( settings[A.CNR.T( 178226 )] );
		}

		internal override bool X( A.XBK context )
		{
			return false;
		}
		internal override bool T
		{
			get { return false; }
		}
		internal override bool J( A.XBK context )
		{
			return !this.R();
		}
		/// <summary>
		/// Returns true on failure; a level equal to requiredLevel passes.
		/// </summary>
		internal override bool R()
		{
			var session = A.KBK.WFK.T;
			Pelvedor.DataModel.ApplicationUser user = session.N();
			if ( user == null )
			{
				return true;
			}
			if ( user.AuthorizationLevel < requiredLevel )
			{
				return true;
			}
			return false;
		}
	}
}
