using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A
{
	interface IKC
	{
		/// <summary>
		/// There is a blocking form T and a Task-returning form C for the same ZPT input.
		/// </summary>
		ExternalWebCallResult T(ZPT T);

		System.Threading.Tasks.Task<ExternalWebCallResult> C(ZPT T);
	}
}
