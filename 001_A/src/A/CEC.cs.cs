/*
 * States of a request; None comes first, so it is the default zero value of the enum.
 */
namespace A
{
    internal enum RequestState
    {
        None, Pending, Completed, Failed
    }
}
