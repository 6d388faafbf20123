/*
 * Numbered kinds of input a control can take; the numbers have gaps.
 */
namespace Pelvedor
{

    enum ControlInputType
    {
        Integer = 1,
        Default = 2,
		/// <summary>
		/// String has the same value, 2, as Default, so the two compare equal.
		/// </summary>
		String = 2,
        DateTime = 5,
        Boolean = 6,
        EmailAddress = 7,
        Float = 9,
        Time = 11,
        Date = 13,
        Url = 18,
        Photo = 27,
        HTML = 30,
        TwitterAccount = 53,
        Timestamp = 60,
        Decimal = 61,
    }

}
