/*
 * O takes a PropertyBag and U takes a string. The other four take nothing.
 */
using Android.Content;

namespace A
{
	internal interface NFH
	{
		void O(Pelvedor.PropertyBag H);
		void Q();
		void X();
		void G();
		void U(string H);
		void Y();
	}
}
