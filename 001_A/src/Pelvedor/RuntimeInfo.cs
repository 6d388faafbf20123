using System;

namespace Pelvedor
{
	/// <summary>
	/// What the runtime knows about its own make: the branding it reports to the server and the Facebook
	/// credentials used when an app brings none. Kept as the single row of the "runtime" table of the
	/// runtime information file (read and written by property name); <see cref="Pelvedor"/> is the
	/// runtime's own when that file has no row.
	/// </summary>
	internal class RuntimeInfo
	{
		internal static readonly RuntimeInfo Pelvedor = new RuntimeInfo { Branding = "Pelvedor" };

		public string Branding { get; set; }

		public string FallBackFacebookAppId { get; set; }

		public string FallBackFacebookAppSecret { get; set; }
	}
}
