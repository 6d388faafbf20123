/*
 * Declares a download request keyed by TId. It holds the source, the output and fallback output
 * paths, encryption settings, headers, a history string and a follow-on request in ContinueWith.
 * It also holds free-form Arguments, read through GetFlag and GetArgument, which take defaults.
 * The request offers Complete and Fail methods alongside Completed and Failed events.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace A
{
	internal interface IDownloadRequest<TId>
	{
		string History { get; set; }

		void AppendHistory(string entry);

		TId ID { get; set; }

		object Result { get; set; }

		string Source { get; set; }

		string OutputPath { get; set; }

		string FallBackOutputPath { get; set; }

		bool SaveEncrypted { get; set; }

		string EncryptionToken { get; set; }

		IDownloadRequest<TId> ContinueWith { get; set; }

		Dictionary<string, object> Arguments { get; set; }

		WebHeaderCollection WebHeaderCollection { get; set; }

		event EventHandler<Pelvedor.YAQ<TId>> Completed;

		event EventHandler<Pelvedor.YAQ<TId>> Failed;

		void Complete();

		void Fail(Exception exception);

		bool GetFlag(string key, bool defaultValue);

		T GetArgument<T>(string key, T defaultValue);
	}
}
