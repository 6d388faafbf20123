using Pelvedor;

namespace A
{
	/// <summary>
	/// The mail settings of an item (<see cref="MLHelper"/>) under the names that copies of the framework in
	/// this folder call them by: J the recipient, G the subject, T the body.
	/// </summary>
	internal static class SUU
	{
		internal static string J(ApplicationItem applicationItem)
		{
			return applicationItem.GetRecipient();
		}

		internal static string G(ApplicationItem applicationItem)
		{
			return applicationItem.GetSubject();
		}

		internal static string T(ApplicationItem applicationItem)
		{
			return applicationItem.GetBody();
		}
	}
}
