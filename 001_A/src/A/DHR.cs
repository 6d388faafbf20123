namespace A {
	/// <summary>
	/// X is overloaded for OHR and plain object, so an argument typed object selects the object
	/// overload.
	/// </summary>
	internal interface DHR {
	void I(OHR item);void U(OHR item);bool X(OHR item);bool X(object item);void N();void V();
	}
}
