/*
 * Small enums whose explicit numbers encode sign or order.
 */
namespace A
{
	#region enums


	internal enum SwipeDirection
	{
		Right = 1,
		Left = -1
	}

	internal enum DownloadPriority
	{
		Low = 1,
		Normal = 2,
		High = 3
	}

	/// <summary>
	/// default(LoadState) is 0, which names no member, and Failed is -1.
	/// </summary>
	internal enum LoadState
	{
		Failed = -1,
		Pending = 1,
		Loading = 2,
		Loaded = 3
	}

	internal enum ImageScaleMode
	{
		None,
		Fit,
		Fill,
		Stretch,
		Center
	}

	internal enum LayoutOrientation
	{
		Automatic,
		Portrait,
		Landscape
	}
	#endregion
}
