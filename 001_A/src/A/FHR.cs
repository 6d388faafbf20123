using System;
using System.Threading.Tasks;
using Pelvedor.Services;

namespace A {
	/// <summary>
	/// Outgoing web call executor with a synchronous R and an asynchronous Q; T only reports
	/// through its optional completed and failed callbacks.
	/// </summary>
	internal interface FHR {
	ExternalWebCallResult R(KXR call);Task<ExternalWebCallResult> Q(KXR call);[Obsolete("Please use ExecuteAsync instead")]
	void T(KXR call,System.Action completed=null,System.Action<Exception> failed=null);
	}
}
