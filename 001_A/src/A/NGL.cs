/*
 * Overrides the YPL base for GPL items: the key is formatted from the item Id, and the data source
 * is an HBL built from the item with flags false, false, true.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.IO.Compression;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Timers;
using System.Web;
using System.Xml.Serialization;

namespace A {
	[ON("VideoNew")]
	class NGL : YPL<TCL> {
		protected override String CKN(GPL item) {
			return String.Format(OJK.N(126978), (Object)item.Id);
		}
		protected override TCL  RKN(GPL item) {
			return new HBL(item, false, false, true);
		}
	}
}
