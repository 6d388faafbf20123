using System;

namespace A
{
	internal sealed class MZL : VCL
	{
		public MZL(string name, Type type)
			: base(name, type)
		{
			;
		}

		/// <summary>
		/// Exceptions are reported through Z and reported as not found, so callers only need to
		/// check found.
		/// </summary>
		internal object V(string key, out bool found)
		{
			PEL.N(OJK.N(117457), key);

			try
			{
				VCL.WCL entry = this.R(key);
				object value = null;
				found = this.G(entry, out value);
				return value;
			}
			catch (Exception error)
			{
				this.Z(key, error);
			}

			found = false;
			return null;
		}
	}
}
