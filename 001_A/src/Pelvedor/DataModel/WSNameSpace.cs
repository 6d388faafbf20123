/*
 * Holds a namespace prefix and its URI. The parameterless constructor leaves both empty, while the
 * two-argument one checks that neither is blank before storing them.
 */
using System;
using Pelvedor.IoC;

namespace Pelvedor.DataModel
{
	[System.Diagnostics.DebuggerDisplay("Prefix: '{Prefix}', Uri: '{Uri}'")]
	internal class WSNameSpace
	{
		internal string Prefix { get; set; }
		internal string Uri { get; set; }

		public WSNameSpace()
		{
			Prefix = string.Empty;
			Uri = string.Empty;
		}

		public WSNameSpace(string prefix, string uri)
			: this()
		{
			Arg.NotNullOrWhiteSpace("prefix", prefix);
			Arg.NotNullOrWhiteSpace("uri", uri);

			this.Prefix = prefix;
			this.Uri = uri;
		}
	}
}
