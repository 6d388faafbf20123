namespace A
{
	/// <summary>
	/// The log file of Pelvedor.LogReporter under the names that the copy of the log in this folder
	/// (A/Logger.cs) gives it: D appends an item of that log to the application's log file, where the
	/// framework's Log hands its own items to LogReporter.AppendLogFile. The two log items carry the same
	/// fields and levels and print alike.
	/// </summary>
	internal static class MJB
	{
		internal static void D(object log, Logger.LogItem item)
		{
			if (item == null)
			{
				return;
			}
			var entry = new System.Log.LogItem
			{
				Session = item.Session,
				VolgNr = item.VolgNr,
				Level = (System.Log.Level)(int)item.Level,
				Timestamp = item.Timestamp,
				ThreadID = item.ThreadID,
				Message = item.Message
			};
			Pelvedor.LogReporter.AppendLogFile(log, entry);
		}
	}
}
