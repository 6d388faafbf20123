/*
 * IHT and MHT each take an ApplicationItem and a bool and return a bool.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace A
{
	internal interface OLT
	{
		bool IHT(Pelvedor.ApplicationItem H, bool T);
		bool MHT(Pelvedor.ApplicationItem H, bool T);
	}
}
