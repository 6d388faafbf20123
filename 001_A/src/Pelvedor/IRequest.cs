/*
 * Describes a request keyed by a TId: a URL plus output and fallback paths, encryption settings,
 * named arguments and headers, with ContinueWith pointing to another request of the same ID type.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pelvedor
{
	internal interface IRequest<TId>
	{
		string History
		{
			get;
			set;
		}

		void AppendHistory(string entry);

		TId ID
		{
			get;
			set;
		}

		object Result
		{
			get;
			set;
		}

		string Url
		{
			get;
			set;
		}

		string OutputPath
		{
			get;
			set;
		}

		string FallBackOutputPath
		{
			get;
			set;
		}

		bool SaveEncrypted
		{
			get;
			set;
		}

		string EncryptionToken
		{
			get;
			set;
		}

		IRequest<TId> ContinueWith
		{
			get;
			set;
		}

		Dictionary<string, object> Arguments
		{
			get;
			set;
		}

		System.Net.WebHeaderCollection WebHeaderCollection
		{
			get;
			set;
		}

		event EventHandler<YAQ<TId>> Completed;

		event EventHandler<YAQ<TId>> Failed;

		void Complete();

		void Fail(Exception exception);

		bool GetBoolArgument(string name, bool defaultValue);

		/// <summary>
		/// Generic over T0, so the defaultValue argument fixes the return type at the call site
		/// unless T0 is given explicitly.
		/// </summary>
		T0 GetArgument<T0>(string name, T0 defaultValue);
	}
}
