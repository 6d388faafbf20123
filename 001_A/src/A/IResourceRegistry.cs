/*
 * Declares a registry of subscriptions with register, unregister, membership checks, clear and
 * flush operations.
 */
namespace A {
	internal interface IResourceRegistry {

		void Register(Pelvedor.Subscription resource);
		void Unregister(Pelvedor.Subscription resource);
		bool IsRegistered(Pelvedor.Subscription resource);
		/// <summary>
		/// An argument whose static type is Subscription binds to the overload above, so only other
		/// types reach this one.
		/// </summary>
		bool IsRegistered(object resource);
		void Clear();
		void Flush();
	}
}
