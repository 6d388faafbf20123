// Stand-in for Mono.Android's Android.Util.Log: the device log (logcat), written here to standard error as
// "I/tag: message".
using System;

namespace Android.Util
{
	public sealed partial class Log : Java.Lang.Object
	{
		Log()
		{
		}

		public static int Println(LogPriority priority, string tag, string msg)
		{
			string line = "VDIWEA"[(int)priority - 2] + "/" + tag + ": " + msg;
			Console.Error.WriteLine(line);
			return line.Length;
		}

		public static int Verbose(string tag, string msg)
		{
			return Println(LogPriority.Verbose, tag, msg);
		}

		public static int Debug(string tag, string msg)
		{
			return Println(LogPriority.Debug, tag, msg);
		}

		public static int Info(string tag, string msg)
		{
			return Println(LogPriority.Info, tag, msg);
		}

		public static int Warn(string tag, string msg)
		{
			return Println(LogPriority.Warn, tag, msg);
		}

		public static int Error(string tag, string msg)
		{
			return Println(LogPriority.Error, tag, msg);
		}
	}
}
