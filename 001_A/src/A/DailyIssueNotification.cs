using System.Linq;
using Android.App;
using Android.Runtime;

namespace A
{
	/// <summary>
	/// Notification associated with a daily issue.
	/// </summary>
	internal sealed class DailyIssueNotification : ZPZ
	{
		/// <summary>
		/// Creates an instance of <see cref="DailyIssueNotification"/>.
		/// </summary>
		/// <param name="issueDate">The date at which the issue was issued</param>
		/// <param name="dailyIssue">The daily issue</param>
		/// <param name="jwtToken">An optional token passed on to the base notification</param>
		public DailyIssueNotification(string issueDate, Pelvedor.ApplicationItem dailyIssue, string jwtToken = null) : base(issueDate, jwtToken)
		{
			// The issue may be null; W then reports false instead of opening anything.
			this.dailyIssue = dailyIssue;
		}
		/// <summary>
		/// Creates an instance of <see cref="DailyIssueNotification"/> from a notification topic and message.
		/// </summary>
		/// <param name="subject">The name of the notification topic</param>
		/// <param name="message">The notification message</param>
		/// <param name="dailyIssue">The issue to be associated with the notification</param>
		/// <param name="jwtToken">An optional token passed on to the base notification</param>
		public DailyIssueNotification(string subject, string message, Pelvedor.ApplicationItem dailyIssue, string jwtToken = null) : base(subject, message, jwtToken, true)
		{
			this.dailyIssue = dailyIssue;
		}
		#region Public
		public override bool I => true;
		/// <summary>
		/// Opens the associated daily issue, if any.
		/// </summary>
		public override bool W()
		{
			// The base handling runs first and must succeed; if it returns false, the issue is
			// never opened.
			if (base.W()) {
				if (this.dailyIssue != null) {
					// True is returned only after the linked issue is passed to JO.LC.
					JO.LC(this.dailyIssue, null, null);
					return true;
				}
			}
			// Reached when the base declines or no issue is linked.
			return false;
		}
		#endregion
		#region Fields
		/// <summary>
		/// A daily issue to be associated with the notification.
		/// </summary>
		private Pelvedor.ApplicationItem dailyIssue;
		#endregion
	}
}
