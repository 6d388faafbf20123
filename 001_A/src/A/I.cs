/*
 * Declares an element type enum with explicit values that have gaps, two aliases and a negative
 * sentinel.
 */
namespace A {

	internal enum ElementType : int {

		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4, Value5 = 5, Value6 = 6, Value7 = 7, Value8 = 8, Value10 = 10,
		Value11 = 11, Value12 = 12, Value14 = 14, Value16 = 16, Value17 = 17, Value18 = 18, Value19 = 19, Value20 = 20,
		/// <summary>
		/// The two aliases repeat the values 0 and 22, so converting either number back to a name
		/// may yield either of its names.
		/// </summary>
		Value21 = 21, Value22 = 22, Value23 = 23, Value0Alias = 0, Value22Alias = 22, Value33 = 33, Value8192 = 8192,
		Value4095 = 4095, Undefined = -1
	}
}
