namespace System
{
	/// <summary>
	/// Warning under the name that BelbeLio/Services/RestService and App/AJN.pc give it.
	/// </summary>
	internal partial class Log
	{
		internal static Log Warn(string fmt, params object[] args)
		{
			return Warning(fmt, args);
		}
	}
}
