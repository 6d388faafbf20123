/*
 * One settable SSH property, named H.
 */
namespace A
{
	internal interface TWH
	{
		SSH H {
			get;
			set;
		}

	}
}
