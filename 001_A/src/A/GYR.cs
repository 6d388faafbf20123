namespace A {
	/// <summary>
	/// Applies an Pelvedor.Style.
	/// </summary>
	internal interface GYR {
	void R(Pelvedor.Style style);
	}
}
