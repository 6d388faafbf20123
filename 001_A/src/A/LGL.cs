/*
 * Overrides the YPL base for GPL items. The key uses the nearest ancestor that is not client-only,
 * while RKN passes the item itself to QWL.Y.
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
	[ON("ADEBlog")]
	[DK(AllMembers = true)]
	class LGL : YPL<LJL> {
		/// <summary>
		/// Climbs Parent while IsClientOnly, and returns null if the chain ends first.
		/// </summary>
		internal static GPL YIN(GPL item) {
			return item != null && item.IsClientOnly ? LGL.YIN(item.Parent) : item;
		}
		protected override String CKN(GPL item) {
			return String.Format(OJK.N(126965), (Object)LGL.YIN(item).Id);
		}
		protected override LJL  RKN(GPL item) {
			return QWL.Y(item, true, new Guid?());
		}
	}
}
