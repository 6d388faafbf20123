/*
 * Declares two parameterless void methods, DTC and MCC.
 */
namespace A
{
    internal interface GOT
    {
        void DTC();
        void MCC();
    }
}
