namespace Pelvedor
{
	/// <summary>
	/// Which store a user value is read from or written to (IUserSettingsManager, IContextHandler).
	/// The callers only pass it on; the stores themselves name the scopes they keep.
	/// </summary>
	internal enum ValueScope
	{
	}
}
