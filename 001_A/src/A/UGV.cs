/*
 * Interface with one method, I, that takes a Pelvedor.Style.
 */
namespace A
{
  interface UGV 
  {
    void I(Pelvedor.Style I);
  }
}
