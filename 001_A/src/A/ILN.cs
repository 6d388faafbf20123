namespace A
{
	/// <summary>
	/// One video of a stream list (CMSListVideo builds one from CMS list content); the lists only
	/// hold and pass it on.
	/// </summary>
	internal interface ILN
	{
	}
}
