/*
 * Request contract with an ID of type C: string settings such as OutputPath and EncryptionToken, a
 * History string plus FC taking entries, an Arguments dictionary, headers, a Result, and HC and PC
 * taking a key and default.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Pelvedor.DataModel;
using Task = System.Threading.Tasks.Task;

#pragma warning disable 67

namespace A{
	internal interface TLC<C>
	{
		String History { get; set; }
		void FC(String entry);
		C ID { get; set; }
		Object Result { get; set; }
		String CC { get; set; }
		String OutputPath { get; set; }
		String FallBackOutputPath { get; set; }
		Boolean SaveEncrypted { get; set; }
		String EncryptionToken { get; set; }
		/// <summary>
		/// The same type argument C is required here, so a chain of requests cannot mix ID types.
		/// </summary>
		TLC<C> ContinueWith { get; set; }
		Dictionary<String, Object> Arguments { get; set; }
		WebHeaderCollection WebHeaderCollection { get; set; }
		/// <summary>
		/// O and G hand handlers a Pelvedor.YAQ&lt;C&gt; (the copies' KLC) carrying the request's own type argument.
		/// </summary>
		event EventHandler<Pelvedor.YAQ<C>> O;
		event EventHandler<Pelvedor.YAQ<C>> G;
		void BC();
		void ZC(Exception exception);
		Boolean HC(String key, Boolean defaultValue);
		T0 PC<T0>(String key, T0 defaultValue);
	}
}
