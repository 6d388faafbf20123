/*
 * Describes stepping forward or back through values of T, with a current value, Step, Count and a
 * reset.
 */
namespace A
{
    internal interface IStepper<T>
    {
        T Next(T value);
        T Previous(T value);

        T Value { get; set; }
        int Step { get; }
        int Count { get; }
 
        void Reset ();
    }
}
