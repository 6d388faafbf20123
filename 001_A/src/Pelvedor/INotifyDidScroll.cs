using System;

namespace Pelvedor
{
	/// <summary>
	/// A scrolling view that tells when it has scrolled; StickHeader looks up its target's parents for one and
	/// moves its header on each OnDidScroll.
	/// </summary>
	internal interface INotifyDidScroll
	{
		event Action OnDidScroll;
	}
}
