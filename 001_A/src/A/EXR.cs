namespace A {
	/// <summary>
	/// Carries a settable request of type ZWE for the given request type.
	/// </summary>
	internal interface EXR<TRequest> {
	ZWE<TRequest> SBR {
	get; set;
	}
	}
}
