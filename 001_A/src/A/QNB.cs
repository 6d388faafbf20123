/*
 * Declares members taking Pelvedor.Subscription items; O is overloaded to also accept any object.
 */
namespace A
{
	internal interface QNB
	{
		void Y(Pelvedor.Subscription item);

		void T(Pelvedor.Subscription item);

		bool O(Pelvedor.Subscription item);

		bool O(object item);

		void J();

		void W();
	}
}
