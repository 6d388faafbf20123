/*
 * Describes one request of id type T: arguments, headers, result and status text, history with
 * Goto, output and fallback paths, optional encrypted saving with a token, and a ContinueWith job
 * for chaining. Complete and Fail pair with the Completed and Failed events, both typed YAQ<T>.
 */
using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	internal interface IRequestJob<T>
	{
		string History { get; set; }
		void Goto(string page);
		
		T ID { get; set; }
		object Result { get; set; }
		string Status { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		IRequestJob<T> ContinueWith { get; set; }
		Dictionary<string, object> Arguments { get; set; }
		System.Net.WebHeaderCollection WebHeaderCollection { get; set; }
		
		event EventHandler<YAQ<T>> Completed;
		event EventHandler<YAQ<T>> Failed;
		
		void Complete();
		void Fail(Exception e);
		
		bool IsArgPresent(string argName, bool throwIfNotExists);
		
		TValue GetArgValue<TValue>(string argName, TValue defaultValue);
	}
}
