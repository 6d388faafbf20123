/*
 * Internal enum with three members, I, V and J, valued 0 to 2.
 */
namespace A
{
  internal enum NQV
  {
    I,
    V,
    J
  }
}
