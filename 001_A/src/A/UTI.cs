/*
 * Generic interface with one method, HM, that takes a value of type I.
 */
namespace A
{
  interface UTI<I> 
  {
    void HM(I value);
  }
}
