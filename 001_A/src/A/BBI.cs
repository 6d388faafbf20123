/*
 * R and Q both read by index; Q may replace the caller's array.
 */
namespace A
{
	internal interface BBI
	{
		void U();

		void I();

		void R(int index, out VBI value);

		void Q(int index, ref object[] values);

		string V();

		bool G();

		int D();

		int Z();
	}
}
