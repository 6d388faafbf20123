/*
 * Exposes a read-only flag GL and a settable flag AL.
 */
namespace A
{
    internal interface OYR
    {
        bool GL{get;}
        bool AL{get;set;}
    }
}
