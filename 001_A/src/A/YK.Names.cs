namespace A
{
	internal sealed partial class YK
	{
		/// <summary>
		/// A critical error (KXL's unhandled and unobserved exceptions, IPN's failed application load): twin of KXL's
		/// unobserved-task handler is RuntimeBase.Android's, which writes Log.Critical where KXL calls LL.
		/// </summary>
		internal static YK LL(string format, params object[] args)
		{
			Logger.Critical(format, args);
			return written;
		}
	}
}
