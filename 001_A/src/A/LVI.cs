namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Net;

	/// <summary>
	/// A cache request keyed by T0 as BVI implements it (the ICacheRequest of an older copy, without History):
	/// D and I are the completed and failed events, H and C raise them, X and Q read the arguments.
	/// </summary>
	internal interface LVI<T0>
	{
		T0 ID { get; set; }
		object Result { get; set; }
		string URL { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		LVI<T0> ContinueWith { get; set; }
		Dictionary<string, object> Arguments { get; set; }
		WebHeaderCollection WebHeaderCollection { get; set; }

		event EventHandler<YVI<T0>> D;
		event EventHandler<YVI<T0>> I;

		void H();
		void C(Exception exception);
		bool X(string key, bool defaultValue);
		T Q<T>(string key, T defaultValue);
	}
}
