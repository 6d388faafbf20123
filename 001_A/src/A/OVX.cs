using System;

namespace A
{
	/// <summary>
	/// What a social share service reports when a like or a comment it was asked for has completed
	/// (ISocialShare.Like and Comment hand it to their completed handler).
	/// </summary>
	internal sealed class OVX : EventArgs
	{
	}
}
