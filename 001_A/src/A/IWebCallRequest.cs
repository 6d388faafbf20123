/*
 * Declares a web call request carrying an id, a result, a URL, output and fallback paths,
 * encrypted-save settings, headers, named arguments and a follow-up request in ContinueWith. The
 * request can be aborted or stopped with an exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
namespace A
{
	internal interface IWebCallRequest<T>
	{
		T ID { get; set; }
		object Result { get; set; }
		string URL { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		IWebCallRequest<T> ContinueWith { get; set; }
		Dictionary<string, object> Arguments { get; set; }
		WebHeaderCollection WebHeaderCollection { get; set; }
		void Abort();
		void StopWithError(Exception ex);
		bool SetArgument(string name, bool value);
		TValue SetArgument<TValue>(string name, TValue value);
	}
}
