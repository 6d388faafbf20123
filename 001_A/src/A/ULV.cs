/*
 * Internal enum whose nine members carry explicit, non-contiguous values from 1 to 18, so the
 * default value 0 matches no member.
 */
namespace A
{
  internal enum ULV
  {
    I = 1,
    V = 3,
    J = 5,
    R = 6,
    Y = 13,
    G = 15,
    H = 16,
    N = 17,
    U = 18
  }
}
