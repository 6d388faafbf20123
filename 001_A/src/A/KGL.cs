/*
 * Overrides the YPL base for application items: CKN builds a formatted key from the item Id, and
 * RKN creates a ChildrenDataSource for the item with its three flags set to false, true, false.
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
	class KGL : YPL<TCL> {
		protected override String CKN(Pelvedor.ApplicationItem item) {
			return String.Format(OJK.N(127031), item.Id);
		}
		protected override TCL  RKN(Pelvedor.ApplicationItem item) {
			return new A.ChildrenDataSource(item, false, true, false);
		}
	}
}
