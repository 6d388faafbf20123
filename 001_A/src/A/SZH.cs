/*
 * Read-only DeviceID, G and U strings, two X lookups, and Y, which returns two ints through out.
 */
using Android.Content;
using Pelvedor.Services;

namespace A
{
	internal interface SZH
	{
		void O();
		void Q(string H, string T);
		string X(string H);
		string X(string H, string T);
		string DeviceID {
			get;
		}
		string G {
			get;
		}
		string U {
			get;
		}
		void Y(out int H, out int T);
	}
}
