/*
 * Delegate that handles a response given as an OAQ value.
 */
namespace A
{
    internal delegate void ResponseHandler(OAQ e);
}
