using System.Threading.Tasks;

namespace Pelvedor.Services
{
	/// <summary>
	/// Both forms take the same ExternalWebCall and return the same result type.
	/// </summary>
	internal interface IWebWorkerService
	{
		/// <summary>
		/// Executes the specified weCall.
		/// </summary>
		/// <param name="webCall">The weCall.</param>
		ExternalWebCallResult Execute(ExternalWebCall webCall);

		/// <summary>
		/// Executes the web call async.
		/// </summary>
		/// <param name="webCall">The web call.</param>
		Task<ExternalWebCallResult> ExecuteAsync(ExternalWebCall webCall);
	}
}
