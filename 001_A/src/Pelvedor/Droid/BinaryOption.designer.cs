namespace Pelvedor.Droid {
    internal enum BinaryOption : int {
        First = 0,
        Second = 1,
    }
}
