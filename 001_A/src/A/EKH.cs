/*
 * Generic over H: U and Y each take and return an H, and C is a settable H.
 */
namespace A
{
	internal interface EKH<H>
	{
		H U(H p0);
		H Y(H p0);
		H C {
			get;
			set;
		}
		int V {
			get;
		}
		int J {
			get;
		}
		void R();
	}
}
