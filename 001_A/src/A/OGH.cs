/*
 * Describes a generic request keyed by an H ID. It carries output and fallback paths, encryption
 * settings, an argument dictionary, web headers and a Result, and it raises two YAQ<H> events.
 * ContinueWith holds another OGH<H> of the same H, so requests can be linked one after another.
 */
using System;
using System.Collections.Generic;
using System.Net;
using A;

namespace A
{
	internal interface OGH<H>
	{
		string History {
			get;
			set;
		}
		void BH(string H);
		H ID {
			get;
			set;
		}
		object Result {
			get;
			set;
		}
		string HH {
			get;
			set;
		}
		string OutputPath {
			get;
			set;
		}
		string FallBackOutputPath {
			get;
			set;
		}
		bool SaveEncrypted {
			get;
			set;
		}
		string EncryptionToken {
			get;
			set;
		}
		OGH<H> ContinueWith {
			get;
			set;
		}
		Dictionary<string, object> Arguments {
			get;
			set;
		}
		WebHeaderCollection WebHeaderCollection {
			get;
			set;
		}
		event EventHandler<Pelvedor.YAQ<H>> W;
		event EventHandler<Pelvedor.YAQ<H>> D;
		void TH();
		void OH(Exception H);
		bool QH(string H, bool T);
		T0 XH<T0>(string H, T0 T);
	}
}
