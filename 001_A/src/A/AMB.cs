namespace A
{
	/// <summary>
	/// A value binding of the NHB controls: MC gives the value for a data object (SOB fills a text template
	/// from it; BKB passes a scope).
	/// </summary>
	internal interface AMB
	{
		object MC(object data);
	}
}
