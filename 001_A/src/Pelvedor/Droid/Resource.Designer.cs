namespace Pelvedor.Droid {
    internal static class ReservedKeys {
        internal const string Url = "__url";
    }
    internal enum PrimaryOption {
        None = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
    }
    internal enum SecondaryOption {
        None = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
    }
}
