/*
 * Generic delegate that takes any object and returns a value of the type argument I.
 */
namespace A
{
  internal delegate I BPI<I>(object value);
}
