/*
 * Declares three parameterless void methods: WTC, UTC and MTC.
 */
namespace A
{
	interface TWT
	{
		void WTC();

		void UTC();

		void MTC();
	}
}
