using Android.Content;
using Android.Runtime;
using Android.Views;

namespace A
{
	internal interface OLT
	{
		/// <summary>
		/// Same signature as MHT.
		/// </summary>
		bool IHT(FAH H, bool T);
		bool MHT(FAH H, bool T);
	}
}
