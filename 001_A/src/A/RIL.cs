using System;
using System.Collections.Generic;
using System.IO;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The application's file store, <see cref="FileManager"/>, under the names that a copy of the
	/// framework in A/ gives it. A/UCT, another copy of FileManager, shows the grouping: one name (J
	/// here, Q there) covers loading, saving and collecting blobs, I loads an encrypted blob, and the
	/// numbered names follow FileManager's order (ang the existence check, anh the delete, ani the
	/// delete of a single path, anf the bundled resource text).
	/// </summary>
	internal static class RIL
	{
		internal static void J(ApplicationInfo application, string wildcard, params string[] filesToExclude)
		{
			FileManager.DeleteBlob(application, wildcard, filesToExclude);
		}
	}
}
