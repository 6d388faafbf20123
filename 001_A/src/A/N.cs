namespace A {

	/// <summary>
	/// Exposes a replaceable payload, a cache request (AIO in the copies).
	/// </summary>
	internal interface IRequestPayload<T> {
		global::Pelvedor.ICacheRequest<T> Payload{get;set;}
	}
}
