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
		internal static bool ang(ApplicationInfo application, string wildcard)
		{
			return FileManager.BlobExists(application, wildcard);
		}

		internal static void anh(ApplicationInfo application, string wildcard)
		{
			FileManager.DeleteBlob(application, wildcard);
		}

		internal static void ani(string path)
		{
			FileManager.DeleteWhenExists(path);
		}

		internal static string anf(string fileName)
		{
			return FileManager.ReadResourceAsString(fileName);
		}

		internal static void I(ApplicationInfo application, string name, CoffeeEncryption crypto, MemoryStream plainStream)
		{
			FileManager.LoadEncryptedBlob(application, name, crypto, plainStream);
		}

		internal static void J()
		{
			FileManager.EnsureDataFolderFormat();
		}

		internal static void J(Action operation)
		{
			FileManager.PerformOperation(operation);
		}

		internal static void J(ApplicationInfo application, string name, Action<string> readData)
		{
			FileManager.LoadBlob(application, name, readData);
		}

		internal static void J(ApplicationInfo application, string name, Action<string> writeData, bool backup)
		{
			FileManager.SaveBlob(application, name, writeData, backup);
		}

		internal static void J(ApplicationInfo application, string name, byte[] data, bool backup)
		{
			FileManager.SaveBlob(application, name, data, backup);
		}

		internal static void J(ApplicationInfo application, string name, CoffeeEncryption crypto, MemoryStream plainStream)
		{
			FileManager.SaveEncryptedBlob(application, name, crypto, plainStream);
		}

		internal static void J(ApplicationInfo application, string wildcard, params string[] filesToExclude)
		{
			FileManager.DeleteBlob(application, wildcard, filesToExclude);
		}

		internal static List<string> J(ApplicationInfo application, string wildcard, int maxAge, bool keepFiles, int maxRetries)
		{
			return FileManager.CollectFiles(application, wildcard, maxAge, keepFiles, maxRetries);
		}
	}
}
