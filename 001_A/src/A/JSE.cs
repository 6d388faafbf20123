/*
 * Generic request contract carrying an id of type I, a result, output and fallback paths,
 * encryption settings, arguments and headers. ContinueWith links it to another request of the same
 * type.
 */
using System;
using System.Collections.Generic;
using System.Net;
namespace A {
	internal interface JSE<I> {
		string History { get; set; }
		void IE(string O);
		I ID { get; set; }
		object Result { get; set; }
		string EE { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		/// <summary>
		/// Has the same interface type as its owner, so requests can be chained one after another.
		/// </summary>
		JSE<I> ContinueWith { get; set; }
		Dictionary<string, object> Arguments { get; set; }
		WebHeaderCollection WebHeaderCollection { get; set; }
		event EventHandler<Pelvedor.YAQ<I>> G;
		event EventHandler<Pelvedor.YAQ<I>> Y;
		void WE();
		void VE(Exception T);
		bool JE(string I, bool W);
		T0 KE<T0>(string I, T0 W);
	}
}
