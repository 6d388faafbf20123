/*
 * Takes the same ExternalWebCall, with the result returned directly by C or as a Task by Z.
 */
using System.Threading.Tasks;
using Pelvedor.Services;

namespace A{
	internal interface MFZ
	{
		ExternalWebCallResult C(Pelvedor.ExternalWebCall request);
		Task<ExternalWebCallResult> Z(Pelvedor.ExternalWebCall request);
	}
}
