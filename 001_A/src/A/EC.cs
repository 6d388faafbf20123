using System;
namespace A {
	/// <summary>
	/// Names where a request parameter is placed. Local is listed alongside the transport
	/// locations.
	/// </summary>
	internal enum ParameterLocation : int {
		Header = 0, Query = 1, Template = 2, Body = 3, Local = 4
	}

	internal delegate void RequestFailedHandler(object exceptionObject, IDownloadRequest request);

	internal interface IValueChangeSource {
		event EventHandler<ZZY> ValueChanged;
	}

	/// <summary>
	/// Undefined is -1 and there is no 0 member, so default(ResultCode) is 0 and matches no named
	/// value.
	/// </summary>
	internal enum ResultCode : int {
		Undefined = -1, Value1 = 1, Value2 = 2, Value3 = 3
	}

	internal enum RequestState : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4, Value5 = 5
	}
}
