/*
 * Contract for an object carrying a settable IWebRequest keyed by TId.
 */
namespace A
{
    interface IRequestOwner<TId>
    {
        IWebRequest<TId> Request
        {
            get;
            set;
        }
    }
}
