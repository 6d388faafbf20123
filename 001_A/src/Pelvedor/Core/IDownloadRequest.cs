/*
 * Download contract keyed by TId: URL, output and fallback paths, encryption settings, headers and
 * an argument dictionary read through GetFlag or GetArgument with defaults. ContinueWith chains
 * another request with the same id type, while Start, Fail and the Completed and Failed events
 * carry it through its lifecycle.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Pelvedor.Core
{
	internal interface IDownloadRequest<TId>
	{
		TId ID { get; set; }
		object Result { get; set; }
		string URL { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		IDownloadRequest<TId> ContinueWith { get; set; }
		Dictionary<string, Object> Arguments { get; set; }
		WebHeaderCollection WebHeaderCollection { get; set; }

		event System.EventHandler<KQX<TId>> Completed;
		event System.EventHandler<KQX<TId>> Failed;

		void Start();

		void Fail(Exception error);

		bool GetFlag(string key, bool defaultValue);

		TValue GetArgument<TValue>(string key, TValue defaultValue);
	}
}
