/*
 * Read-only flag, strings and ints, plus BH, which returns an object for a string.
 */
namespace A
{
	internal interface OWH
	{
		bool N {
			get;
		}
		string Z {
			get;
		}
		int HH {
			get;
		}
		int TH {
			get;
		}
		string OH {
			get;
		}
		object BH(string H);
	}
}
