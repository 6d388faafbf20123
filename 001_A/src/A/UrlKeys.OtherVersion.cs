/*
 * Holds one key with a leading double underscore that stores a URL value.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Android.Content;

namespace A
{
	internal static class UrlKeys
		{
			internal const string Url = "__url";
		}
}
