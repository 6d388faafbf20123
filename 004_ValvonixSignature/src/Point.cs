namespace Valvonix.Signature
{
	/// <summary>
	/// One recorded touch position, in view coordinates.
	/// </summary>
	internal struct Point
	{
		public float X { get; private set; }
		public float Y { get; private set; }

		public Point(float x, float y) : this()
		{
			X = x;
			Y = y;
		}
	}
}
