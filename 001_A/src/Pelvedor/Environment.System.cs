namespace Pelvedor
{
	using System;

	internal static partial class Environment
	{
		// Inside namespace Pelvedor the name Environment is this class, so the members of
		// System.Environment that the code reads under that name are handed on here.

		internal static int TickCount
		{
			get { return System.Environment.TickCount; }
		}

		internal static string NewLine
		{
			get { return System.Environment.NewLine; }
		}

		internal static string UserName
		{
			get { return System.Environment.UserName; }
		}

		internal static string GetFolderPath(System.Environment.SpecialFolder folder)
		{
			return System.Environment.GetFolderPath(folder);
		}
	}
}
