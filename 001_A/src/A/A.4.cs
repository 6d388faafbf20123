/*
 * Declares a callback type that receives an OFI and three small enums with no behaviour of their
 * own.
 */
namespace A {
    internal delegate void ItemEventHandler(OFI e);
    internal enum BinaryMode{
        First,
        Second
    }
    /// <summary>
    /// Casting a member to int yields 1 or -1, usable directly as a sign factor.
    /// </summary>
    internal enum SignedDirection{
        Positive = 1,
        Negative = -1
    }
    internal enum FiveStepState{
        First,
        Second,
        Third,
        Fourth,
        Fifth
    }
}
