using System;
using System.Collections.Generic;
using System.IO;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The application's file store, <see cref="FileManager"/>, under the name that a copy of the
	/// framework in A/ gives it: J deletes the blobs that match a wildcard, except the files named (DeleteBlob).
	/// </summary>
	internal static class RIL
	{
		internal static void J(ApplicationInfo application, string wildcard, params string[] filesToExclude)
		{
			FileManager.DeleteBlob(application, wildcard, filesToExclude);
		}
	}
}
