/*
 * Declares a set of Subscription options with add, remove, membership checks, clear and Apply.
 */
namespace A
{
	#region interface
	internal interface IOptionRegistry
	{
		void Add(Pelvedor.Subscription option);

		void Remove(Pelvedor.Subscription option);

		bool Contains(Pelvedor.Subscription option);

		bool Contains(object value);

		void Clear();

		void Apply();
	}
	#endregion
}
