/*
 * GQT's second string defaults to null, and AQT's defaults are false and 1000. UQT returns a
 * Task<string>.
 */
using Pelvedor;

namespace A
{
	internal interface PWH
	{
		void GQT(string H, string T = null);
		string AQT(string H, bool T = false, int O = 1000);
		System.Threading.Tasks.Task<string> UQT(string H);
		void YQT(string H);
	}
}
