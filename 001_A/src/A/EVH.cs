/*
 * Three parameterless void methods: UHT, YHT and CHT.
 */
namespace A
{
	internal interface EVH
	{
		void UHT();
		void YHT();
		void CHT();
	}
}
