namespace A {

	/// <summary>
	/// Exposes a replaceable AIO payload.
	/// </summary>
	internal interface IRequestPayload<T> {
		AIO<T> Payload{get;set;}
	}
}
