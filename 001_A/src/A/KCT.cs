// ZCT here is the entry of the registry, a copy of Pelvedor.ISubscriptionRegistry's (elsewhere ZCT names a method of IHJ's base).
using ZCT = Pelvedor.Subscription;

namespace A
{
	internal interface KCT
	{
		void V(ZCT H);
		void J(ZCT H);
		/// <summary>
		/// Overloaded on both ZCT and object, so a ZCT argument binds to the ZCT form at compile
		/// time.
		/// </summary>
		bool R(ZCT H);
		bool R(object H);
		void N();
		void Z();
	}
}
