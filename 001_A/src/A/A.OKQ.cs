using System;
using System.Net;
using Android.Content;
using Pelvedor;

namespace A
{
	/// <summary>
	/// A download or processing request that keeps a history log and can chain a follow-up request.
	/// </summary>
	internal interface IRequest<TId>
	{
		/// <summary>
		/// Accumulated log entries for this request, extended through AddHistory.
		/// </summary>
		string History { get; set; }
		void AddHistory(string entry);

		/// <summary>
		/// Identifier used to correlate this request with its handlers and events.
		/// </summary>
		TId ID { get; set; }

		/// <summary>
		/// In addition to returning a local temp file, it is also possible to return the image received directly.
		/// </summary>
		object Result { get; set; }


		/// <summary>
		/// The URL to be called.
		/// </summary>
		string Url { get; set; }

		/// <summary>
		/// A local file to save the result to. Used when both Downloader and Executer should work together.
		/// </summary>
		string OutputPath { get; set; }

		/// <summary>
		/// The app's cache folder - is not always available in oncreate (e.g. for iOS!). If "OutputPath" does not work out, the request at least has the cache folder.
		/// </summary>
		string FallBackOutputPath { get; set; }

		/// <summary>
		/// Saver can encrypt a file and return a symmeric key - e.g. this could be a method for serialization of user data (user's pic or personal text).
		/// </summary>
		bool SaveEncrypted { get; set; }

		/// <summary>
		/// The encryption key. Leave 'null' when "SaveEncrypted" is 'false'. 
		/// </summary>
		string EncryptionToken { get; set; }

		/// <summary>
		/// Subsequent call to the SerialRequestExecuter (Binary semaphore...).
		/// </summary>
		IRequest<TId> ContinueWith { get; set; }

		/// <summary>
		/// Optional arguments belonging to an SerialRequest. Can e.g. be used to pass "CacheFile" object instances.
		/// </summary>
		System.Collections.Generic.Dictionary<string, object> Arguments { get; set; }

		/// <summary>
		/// Any HTTP headers to be sent.
		/// </summary>
		WebHeaderCollection WebHeaderCollection { get; set; }

		/// <summary>
		/// Called when the processing starts - can be used to synchronize the processing of other requests.
		/// </summary>
		event EventHandler<ZKQ<TId>> Started;
		
		/// <summary>
		/// Called when the processing ends - can be used to synchronize the processing of other requests.
		/// </summary>
		event EventHandler<ZKQ<TId>> Completed;

		/// <summary>
		/// Marks the request finished; the Completed event reports the end of processing.
		/// </summary>
		void Complete();
		/// <summary>
		/// Marks the request failed with the given exception.
		/// </summary>
		void Fail(Exception exception);

		/// <summary>
		/// Reads a boolean argument, returning defaultValue when the key is absent.
		/// </summary>
		bool GetFlag(string key, bool defaultValue);
		/// <summary>
		/// Reads a typed argument by key, returning defaultValue when it is absent.
		/// </summary>
		T GetArgument<T>(string key, T defaultValue);
	}
}
