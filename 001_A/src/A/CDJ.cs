using Android.Content;
using Pelvedor.Helpers;

namespace A
{
	/// <summary>
	/// The intent helpers of <see cref="IntentHelper"/> under the names that copies of the framework in this
	/// folder call them by: C builds the mail composer's intent (CreateMailIntent).
	/// </summary>
	internal static class CDJ
	{
		internal static Intent C(string emailaddress, string subject, string chooserText)
		{
			return IntentHelper.CreateMailIntent(emailaddress, subject, chooserText);
		}
	}
}
