/*
 * Declares eight members; D and V pass results back through out and ref parameters.
 */
namespace A
{
    internal interface FLL
    {
        void O ();
        void I ();
        void D (int H, out XLL O);
        void V (int H, ref object[] O);
        string C ();
        bool W ();
        int N ();
        int Q ();
    }
}
