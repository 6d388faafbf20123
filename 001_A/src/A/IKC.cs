/*
 * Declares a synchronous form and a Task-returning form that map an ExternalWebCall to an
 * ExternalWebCallResult.
 */
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A
{
	interface IKC
	{
		ExternalWebCallResult T(Pelvedor.ExternalWebCall T);

		System.Threading.Tasks.Task<ExternalWebCallResult> C(Pelvedor.ExternalWebCall T);
	}
}
