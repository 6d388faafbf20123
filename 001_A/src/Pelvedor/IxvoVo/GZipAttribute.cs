/*
 * Declares GZip, a marker attribute for methods that cannot be repeated on one method or inherited
 * by overrides, and that optionally records a method name readable only inside the assembly.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Net.Sockets;
using Pelvedor;
using Pelvedor.IxvoVo;
using Timeout = System.Threading.Timeout;

#pragma warning disable 1591

namespace Pelvedor.IxvoVo {
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	class GZipAttribute : Attribute {
		public GZipAttribute() { }

		public GZipAttribute(string methodName)
			: this() {
			MethodName = methodName;
		}

		internal string MethodName { get; private set; }
	}

}
