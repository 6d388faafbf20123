/*
 * Gives access to a settable TLC<C> request through YNB.
 */
namespace A{
	internal interface SVB<C>
	{
		TLC<C> YNB {get; set;}
	}
}
