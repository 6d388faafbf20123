namespace Pelvedor
{
	/// <summary>
	/// An entry of an ISubscriptionRegistry (Add, Remove, Contains, NotifyAll). Nothing in the program
	/// reads a member of it: it stands only as the handle that the registry's signatures take.
	/// </summary>
	internal class Subscription
	{
	}
}
