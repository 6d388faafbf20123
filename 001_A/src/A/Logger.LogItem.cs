namespace A
{
	using System;

	internal partial class Logger
	{
		/// <summary>
		///		Eén enkele 'log'-regel/mededeling (die later in een des te groter memobox kan worden samengevoegd)
		/// </summary>
		[Serializable]
		internal sealed class LogItem
		{
			/// <summary>
			/// Sequence number within the session, starting at 0.
			/// </summary>
			public Int32 VolgNr { get; set; }
			public Level Level { get; set; }
			/// <summary>
			/// Milliseconds from Environment.TickCount when the entry was written.
			/// </summary>
			public Int64 Timestamp { get; set; }
			public String ThreadID { get; set; }
			public String Message { get; set; }
			public String Session { get; set; }

			public override System.String ToString()
			{
				var logtxt = string.Format(KOZ.Z(489978), VolgNr, System.Enum.GetName(typeof(Level), Level), Timestamp, Message, System.Environment.NewLine, ThreadID);
				return logtxt;
			}
		}
	}
}
