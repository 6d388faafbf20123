/*
 * Delegate receiving a StoredValue as the argument of a callback.
 */
namespace A
{
    delegate void EventCallback(A.StoredValue e);
}
