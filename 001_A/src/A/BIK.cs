namespace A
{
	/// <summary>
	/// One video of a video list (ZIK builds one from CMS list content); the lists only hold and
	/// pass it on.
	/// </summary>
	internal interface BIK
	{
	}
}
