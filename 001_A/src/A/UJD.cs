namespace A
{
	/// <summary>
	/// A subscriber that ISubscriptionManager keeps (Subscribe, Unsubscribe, IsSubscribed).
	/// </summary>
	internal interface UJD
	{
	}
}
