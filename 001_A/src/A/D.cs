/*
 * Declares a callback that maps a file path and request to a result, and a download request with a
 * read-only output path and a settable URL.
 */
namespace A {

	internal delegate TResult FileResultHandler<TRequest, TResult>(string filepath, AIO<TRequest> request);

	internal interface IDownloadRequest {
		string OutputPath{ get; }
		string Url{get;set;}
	}
}
