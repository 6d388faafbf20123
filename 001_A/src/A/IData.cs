/*
 * Declares a holder of a web call request whose ID has type T.
 */
namespace A
{
    interface IData <T>
    {
        IWebCallRequest <T> Request {
            get;
            set;
        }
    }
}
