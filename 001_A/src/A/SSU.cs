/*
 * Declares a contract raising MAU and AAU events; AY's reset flag defaults to false.
 */
using System.Collections.Generic;

namespace A
{
	internal interface SSU
	{
		void AY(bool reset=false);

		event ASU MAU;

		event WSU AAU;

		void ILI();

		List<FSU> MKI();
	}
}
