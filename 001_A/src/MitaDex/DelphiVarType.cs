/*
 * Numeric type codes for values in the serialized dataset format; some names share a value, and
 * Array and TypeMask are bit masks.
 */
namespace MitaDex
{
    /// <summary>
    /// Variant type codes used in the serialized dataset format.
    /// </summary>
    internal enum DelphiVarType
    {
        Empty = 0,
        Null = 1,
        SmallInt = 2,
        Integer = 3,
        Single = 4,
        Double = 5,
        Currency = 6,
        Date = 7,
        String = 8,
        Error = 10,
        Boolean = 11,
        Object = 12,
        /// <summary>
        /// Shares 12 with Object, so turning 12 into a name may give either.
        /// </summary>
        Variant = 12,
        Decimal = 14,
        ShortInt = 16,
        Byte = 17,
        Word = 18,
        LongWord = 19,
        Int64 = 20,
        UInt64 = 21,
        Char = 22,
        Guid = 23,
        First = 0,
        Last = 22,
        DateTimeOffset = 33,
        /// <summary>
        /// A flag bit that is combined with a base code: Array|Integer is 8195, and 8195 &amp;
        /// TypeMask gives back 3.
        /// </summary>
        Array = 8192,
        TypeMask = 4095,
        Undefined = -1
    }
}
