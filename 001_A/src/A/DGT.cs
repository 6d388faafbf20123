/*
 * Declares a contract generic in the ID type T. It carries an untyped Result, output and fallback
 * paths, an encryption flag and token, string-keyed Arguments and web headers. It also declares
 * two events with Pelvedor.YAQ<T> arguments.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Pelvedor.Services;
using Android;
using Android.Content;
using Android.Graphics;

namespace A
{
	interface DGT<T>
	{
		string History { get; set; }
		
		void BT(string p0);
		
		T ID { get; set; }
		object Result { get; set; }
		string TT { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		/// <summary>
		/// ContinueWith is typed DGT&lt;T&gt; itself, so instances can link into a chain that
		/// shares one T.
		/// </summary>
		DGT<T> ContinueWith { get; set; }
		System.Collections.Generic.Dictionary<string, object> Arguments { get; set; }
		System.Net.WebHeaderCollection WebHeaderCollection { get; set; }
		
		event EventHandler<Pelvedor.YAQ<T>> V;
		
		event EventHandler<Pelvedor.YAQ<T>> R;
		
		void CT();
		
		void FT(Exception p0);
		
		bool DT(string p0, bool C);
		
		T0 GT<T0>(string p0, T0 C);
		
	}
	
}
