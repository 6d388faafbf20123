/*
 * Declares a QVL request holder and a completion callback that takes a result, output bytes and an
 * exception.
 */
using System;
namespace A
{
    internal interface IRequestOwner
    {
        QVL Request {
            get;
            set;
        }
    }
    internal delegate void WebCallCompletedHandler<TResult>(TResult result, byte[] output, Exception ex);
}
