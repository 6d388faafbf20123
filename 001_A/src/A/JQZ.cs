/*
 * Declares one read-only string property, Q, for implementers to expose.
 */
namespace A
{
    internal interface JQZ
    {
        string Q{get;}
    }
}
