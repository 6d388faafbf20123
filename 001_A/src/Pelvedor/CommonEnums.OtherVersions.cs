/*
 * Declares thirteen internal enums with int backing values and no attributes or methods. Most
 * start at zero, but AZK, TJT and VZK do not, so for those three the default value matches no
 * named member.
 */
namespace Pelvedor
{
    internal enum AHK
    {
        T = 0,
        R = 1,
    }

    internal enum AYK
    {
        T = 0,
        R = 1,
    }

    /// <summary>
    /// Values are sparse (1, 3, 5, 6, then 13 and 15 to 18), so casting an arbitrary int to AZK can
    /// give an unnamed value.
    /// </summary>
    internal enum AZK
    {
        T = 1,
        R = 3,
        J = 5,
        X = 6,
        N = 13,
        Z = 15,
        H = 16,
        V = 17,
        U = 18,
    }

    internal enum CWT
    {
        T = 0,
        R = 1,
        J = 2,
        X = 3,
        N = 4,
    }

    internal enum GFK
    {
        T = 0,
        R = 1,
        J = 2,
        X = 3,
        N = 4,
        Z = 5,
    }

    internal enum MGK
    {
        T = 0,
        R = 1,
        J = 2,
    }

    internal enum OYK
    {
        T = 0,
        R = 1,
        J = 2,
    }

    internal enum QYK
    {
        T = 0,
        R = 1,
    }

    internal enum RRK
    {
        T = 0,
        R = 1,
        J = 2,
    }

    internal enum TJT
    {
        T = -1,
        R = 1,
        J = 2,
        X = 3,
    }

    internal enum UZK
    {
        T = 0,
        R = 1,
        J = 2,
        X = 3,
        N = 4,
    }

    internal enum VZK
    {
        T = 1,
        R = 2,
        J = 3,
        X = 4,
        N = 5,
    }

    internal enum YYK
    {
        T = 0,
        R = 1,
    }
}
