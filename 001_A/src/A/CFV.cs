/*
 * Generic interface holding a list of PFV items, with DataChangedHandler and KWV events and a
 * parameterless method ZR.
 */
namespace A
{
  [Pelvedor.Preserve(AllMembers = true)]
  interface CFV<I> where I : PFV
  {
    event A.DataChangedHandler NM;
    event KWV UM;
    System.Collections.Generic.List<I> JN { get; }
    void ZR();
  }
}
