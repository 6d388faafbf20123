namespace Pelvedor
{
	/// <summary>
	/// Width and height of a layout cell as configured; a side that is not configured is 0.
	/// </summary>
	internal struct AMSize
	{
		public float Width;
		public float Height;

		public AMSize(float width, float height)
		{
			Width = width;
			Height = height;
		}

		public static readonly AMSize Empty = new AMSize(0, 0);
	}
}
