namespace A {
	/// <summary>
	/// Exposes a replaceable UIO request.
	/// </summary>
	internal interface IRequestHolder {
		UIO Request{
			get;
			set;
		}
	}

	/// <summary>
	/// Exposes a replaceable AIO payload.
	/// </summary>
	internal interface IRequestPayload<T> {
		AIO<T> Payload{get;set;}
	}
}
