/*
 * Declares a refresh-failure delegate, a loading-state contract with a read-only loading flag and
 * a settable enabled flag, and a transfer mode enum.
 */
namespace A {
	internal delegate void RefreshFailedHandler(object ex);

	internal interface ILoadingState {
		bool IsLoading {get;}
		bool IsEnabled { get; set; }
	}

	internal enum TransferMode : int {
		Value0 = 0, Value1 = 1, Value2 = 2
	}
}
