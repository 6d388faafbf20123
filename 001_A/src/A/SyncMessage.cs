/*
 * Carries one sync result: command, action byte, result code, key, update count, two flags and
 * error text. As a struct it is copied on assignment. Its default holds null strings, zero numbers
 * and false flags.
 */
using System;
using System.Text;
using Debug = System.Diagnostics.Debug;
using Encoding = System.Text.Encoding;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Pelvedor.Utilities;
using Pelvedor;
using Pelvedor.Services;

namespace A
{
	internal struct SyncMessage
	{
		internal string Command;
		internal byte Action;
		internal int ResultCode;
		internal string Key;
		
		internal int UpdatesCounter;
		internal bool DebugMessage;
		internal bool CacheSliding;
		internal string ErrorInfo;
	}
}
