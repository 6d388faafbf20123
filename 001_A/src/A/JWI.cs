/*
 * G and D both take an N and return an N.
 */
namespace A
{
	internal interface JWI<N>
	{
		N G(N item);

		N D(N item);

		N Z { get; set; }

		int Y { get; }

		int T { get; }

		void O();
	}
}
