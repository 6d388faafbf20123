/*
 * Contract over T with two transforms, a settable value and counts.
 */
namespace A
{
	internal interface GNC<T>
	{
		T A(T value);

		T B(T value);

		T C
		{
			get;
			set;
		}

		int D
		{
			get;
		}

		int E
		{
			get;
		}

		void F();
	}
}
