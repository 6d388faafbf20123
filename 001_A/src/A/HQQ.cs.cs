/*
 * Request methods are numbered from 1, so the default zero value of this enum matches none of its
 * members.
 */
namespace A
{
    internal enum RequestMethod
    {
        Get = 1, Post = 2, Put = 3
    }
}
