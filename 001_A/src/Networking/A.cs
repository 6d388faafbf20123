/*
 * Holds a single Basic authentication string in a mutable struct.
 */
namespace Networking
{
	internal struct
	BasicAuthCredentials
	{
		/// <summary>
		/// Null until assigned, including in a default instance.
		/// </summary>
		string basicAuth;
		internal string BasicAuth {
			get { return this.basicAuth; } 
			set { this.basicAuth = value; } 
		}
	}
}
