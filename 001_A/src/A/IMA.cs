/*
 * Operations over Pelvedor subscriptions, with an object overload of V and two parameterless
 * calls.
 */
namespace A
{
	internal interface IMA
	{
		void H(Pelvedor.Subscription H);
		void Y(Pelvedor.Subscription H);
		bool V(Pelvedor.Subscription H);
		bool V(object H);
		void Q();
		void U();
	}
}
