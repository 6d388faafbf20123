namespace A
{
	/// <summary>
	/// Kind of Evaluation OP.
	/// </summary>
	internal static class Evaluation
	{
		/// <summary>
		/// An Evaluation OP or EQUALS.
		/// </summary>
		internal static bool AreEqual(object left, object right)
		{
			// A null left value throws.
			return left.Equals(right);
		}
	}
}
