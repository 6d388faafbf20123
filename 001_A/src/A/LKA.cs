/*
 * Generic contract with two T0 transforms H and Y, a settable V, two int properties and R.
 */
namespace A
{
	internal interface LKA<T0>
	{
		T0 H(T0 H);
		T0 Y(T0 H);
		T0 V { get; set; }
		int Q { get; }
		int U { get; }
		void R();
	}
}
