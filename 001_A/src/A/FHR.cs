/*
 * Runs an ExternalWebCall three ways: R returns the result directly, Q returns a Task, and the
 * obsolete T reports through optional callbacks.
 */
using System;
using System.Threading.Tasks;
using Pelvedor.Services;

namespace A {
	internal interface FHR {
	ExternalWebCallResult R(Pelvedor.ExternalWebCall call);Task<ExternalWebCallResult> Q(Pelvedor.ExternalWebCall call);[Obsolete("Please use ExecuteAsync instead")]
	void T(Pelvedor.ExternalWebCall call,System.Action completed=null,System.Action<Exception> failed=null);
	}
}
