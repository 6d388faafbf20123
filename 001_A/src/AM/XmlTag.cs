namespace AM
{
	/// <summary>
	/// The content fields a voting survey is read from, as the framework's VTSurvey reads them.
	/// </summary>
	internal static class XmlTag
	{
		internal const string VotingEnabledFrom = "VotingEnabledFrom";
		internal const string VotingEnabledTill = "VotingEnabledTill";
		internal const string VisibleFrom = "VisibleFrom";
		internal const string VisibleTill = "VisibleTill";
		internal const string AllowMultipleSubmissions = "AllowMultipleSubmissions";
		/// <summary>
		/// The introduction text is stored under "WelcomeMessage".
		/// </summary>
		internal const string IntroductionMessage = "WelcomeMessage";
		internal const string ThankYouMessage = "ThankYouMessage";
		internal const string ThankYouBackgroundImageUrl = "ThankYouBackgroundImageId";
		internal const string SendResultTo = "SendResultTo";
	}
}
