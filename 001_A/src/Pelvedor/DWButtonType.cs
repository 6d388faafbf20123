namespace Pelvedor
{
	/// <summary>
	/// Kind of themed button. The theme looks its images up by the member's name (for example
	/// "TabHeaderButton" or "Button_Pressed"), so the names are part of the theme keys. None, Unknown
	/// and Any are one value: no particular kind, which the theme managers look up as Button.
	/// </summary>
	internal enum DWButtonType
	{
		None = 0,
		Unknown = None,
		Any = None,
		Button,
		BackButton,
		HomeButton,
		InfoButton,
		CancelButton,
		MailButton,
		FavoriteActive,
		FavoriteInactive,
		TabHeaderButton,
		TabHeaderButton2,
		SegmentButton,
		SegmentButton2,
		SegmentPageUp,
		SegmentPageDown,
		SpinnerIncrease,
		SpinnerDecrease
	}
}
