namespace Pelvedor
{
	/// <summary>
	/// Alignment and content mode of a view or image, as configured on the server. Values are read as
	/// numbers as well as names (SharedUtil.AlignmentFromString), and BackgroundBehavior casts its
	/// own values onto them: ScaleToFill 1, ScaleAspectFill 3, Top 5, Bottom 6, Tile 13,
	/// StretchCenter 15, StretchEdge 16. None is the unset value (0), the same as Default.
	/// </summary>
	internal enum DWAlignment
	{
		Default = 0,
		None = Default,
		ScaleToFill = 1,
		ScaleAspectFit = 2,
		ScaleAspectFill = 3,
		Center = 4,
		Top = 5,
		Bottom = 6,
		Left = 7,
		Right = 8,
		TopLeft = 9,
		TopRight = 10,
		BottomLeft = 11,
		BottomRight = 12,
		Tile = 13,
		Hide = 14,
		StretchCenter = 15,
		StretchEdge = 16,
		Justify = 17
	}
}
