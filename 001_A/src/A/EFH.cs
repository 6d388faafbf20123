/*
 * Two bools: YXT is read-only, while CXT can also be set.
 */
namespace A
{
	internal interface EFH
	{
		bool YXT {
			get;
		}
		bool CXT {
			get;
			set;
		}
	}
}
