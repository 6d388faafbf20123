/*
 * Turns one downloaded string into an entry through the inherited rules lookup and parse step. If
 * either step throws, the exception is logged and the method returns null with cancelChain set to
 * false.
 */
using System;
using Android.OS;
using Java.IO;

namespace Pelvedor
{
	internal sealed class HttpStringCollectionDataSource: TextDownloadDataSource
	{
		public HttpStringCollectionDataSource (string url, Type widget) : base (url, widget)
		{
		}

		internal object ParseStringsCollection(string s, out bool cancelChain)
		{
			LogApp.Trace("string: {0}", s);

			try
			{
				object entry = null;

				RulesEntry rulesEntry = GetRulesEntry(s);
				cancelChain = ParseEntryString(rulesEntry, out entry);

				return entry;
			}
			catch (Exception e)
			{
				LogUnexpectedeException(s, e);

			}
			cancelChain = false;
			return null;
		}
	}

}
