/*
 * Contract for an object carrying a settable YGJ request.
 */
namespace A
{
    interface IRequestHolder
    {
        YGJ Request { get; set; }
    }
}
