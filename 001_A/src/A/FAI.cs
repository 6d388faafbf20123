/*
 * Wraps a settable constant: IEI.VU ignores its context and returns whatever Value currently
 * holds.
 */
namespace A
{
    internal sealed class FAI : IEI
    {
        object storedValue;

        public FAI(object value)
        {
            Value = value;
        }

        public object Value { get { return storedValue; } set { storedValue = value; } }

        object IEI.VU(object context)
        {
            return Value;
        }
    }
}
