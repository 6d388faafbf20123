/*
 * Internal enum with three members, I, V and J, which take the default values 0, 1 and 2.
 */
namespace A
{
  internal enum AQV
  {
    I,
    V,
    J
  }
}
