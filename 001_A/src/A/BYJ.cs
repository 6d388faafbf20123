/*
 * Generic contract pairing two T-to-T methods O and J with a settable V, read-only int counters N
 * and C, and a parameterless R.
 */
namespace A
{
    internal interface BYJ<T>
    {
        T O(T value);
        T J(T value);

        T V
        {
            get;
            set;
        }

        int N
        {
            get;
        }

        int C
        {
            get;
        }

        void R();
    }
}
