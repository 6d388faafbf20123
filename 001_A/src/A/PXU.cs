/*
 * Declares a generic request contract keyed by an ID of type N. It carries a result, output and
 * fallback paths, encryption settings, arguments and web headers. ContinueWith links to a further
 * request of the same type, and the events Q and V both pass SXU<N> arguments.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace A
{
	internal interface PXU<N>
	{
		string History { get; set; }

		void NU(string response);

		N ID { get; set; }

		object Result { get; set; }

		string UU { get; set; }

		string OutputPath { get; set; }

		string FallBackOutputPath { get; set; }

		bool SaveEncrypted { get; set; }

		string EncryptionToken { get; set; }

		PXU<N> ContinueWith { get; set; }

		Dictionary<string, object> Arguments { get; set; }

		WebHeaderCollection WebHeaderCollection { get; set; }

		event EventHandler<SXU<N>> Q;

		event EventHandler<SXU<N>> V;

		void IU();

		void BU(System.Exception error);

		bool RU(string key, bool def);

		T0 LU<T0>(string key, T0 def);
	}
}
