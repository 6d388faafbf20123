// UGU here is the entry of the registry, a copy of Pelvedor.ISubscriptionRegistry's (elsewhere UGU names a helper).
using UGU = Pelvedor.Subscription;

namespace A
{
	/// <summary>
	/// Holds observers and notifies them all.
	/// </summary>
	internal interface IObserverRegistry
	{
		void Add(UGU observer);

		void Remove(UGU observer);

		bool Contains(UGU observer);

		/// <summary>
		/// Overload that accepts any object.
		/// </summary>
		bool Contains(object observer);

		void Clear();

		void NotifyAll();
	}
}
