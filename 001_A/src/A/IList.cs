/*
 * Declares a list that exposes a settable YZW presenter.
 */
namespace A
{
	interface IList
	{
		YZW Presenter { get; set; }
	}
}
